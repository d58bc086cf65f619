/*
 * An untyped IList of device parameters that is also ISerializable, with bulk send, request,
 * validate and default operations, lookup and value access by IDevice_Parameter_ID, copying from
 * another list and a modified flag. GetParameterValue returns the value through a ref argument and
 * reports success separately as a bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IDevice_ParameterList : ISerializable, System.Collections.IList
    {
        bool SendAllParameter();
        bool RequestAllParameter();
        bool ValidateAllParameter();
        bool DefaultAllParameter();

        //Suchen
        int IndexOf(IDevice_Parameter_ID itfParaID);
        bool Contains(IDevice_Parameter_ID itfParaID);
        
        IDevice_Parameter GetParameter(IDevice_Parameter_ID itfParaID);
        
        bool GetParameterValue(IDevice_Parameter_ID itfParaID, ref System.ValueType oValue);
        bool SetParameterValue(IDevice_Parameter_ID itfParaID, System.ValueType oValue);

		void CopyFrom(IDevice_ParameterList itfDevice_ParameterList);

		bool ModifiedFlag { get; set; }
        event EventHandler ListContentChanged;

    }
}
