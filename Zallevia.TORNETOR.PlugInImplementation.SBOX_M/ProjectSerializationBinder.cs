using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// The binder of the BinaryFormatter reading a project file (.sbop): it lets through the types of the
	/// plug-in family's assemblies (of any build or version) and the framework types a project holds, and
	/// refuses any other type with a SerializationException.
	/// </summary>
	public class ProjectSerializationBinder : SerializationBinder
	{
		private const string m_strFamilyName = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M";
		private static readonly string[] m_astrFrameworkTypes = { "mscorlib|System.Collections.ArrayList", "System.Drawing|System.Drawing.Point", "System.Drawing|System.Drawing.Size", "System.Drawing|System.Drawing.Rectangle" };

		public override Type BindToType(string strAssemblyName, string strTypeName)
		{
			string strName = new AssemblyName(strAssemblyName).Name;
			// the family has no generic types: a type name with type arguments is refused
			if ((strName == m_strFamilyName || strName.StartsWith(m_strFamilyName + ".")) && strTypeName.IndexOf('`') < 0
				|| Array.IndexOf(m_astrFrameworkTypes, strName + "|" + strTypeName) >= 0)
				return null;	// the formatter loads the type as without a binder
			throw new SerializationException("Type not allowed in a project file: " + strTypeName + ", " + strAssemblyName);
		}
	}
}
