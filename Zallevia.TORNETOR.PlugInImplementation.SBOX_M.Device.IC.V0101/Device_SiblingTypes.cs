// V0101 builds some classes from the files of V0100 (003) and V0102 (005), which declare them in
// their own namespaces. These directives let V0101's files see them, and let those files see
// V0101's own classes in place of their namespace's ones.
global using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100;
global using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102;
global using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data;
global using Device_Device = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_Device;
global using Device_SequenzData = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzData;
global using Device_SequenzDataList = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzDataList;
global using Device_ParameterList = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_ParameterList;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data { }
