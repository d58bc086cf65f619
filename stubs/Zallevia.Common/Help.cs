// Stand-in for the host application's library Zallevia.Common (help support). The host shows the
// help; this stand-in only keeps what a plug-in registers with it and the language it is set to.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Zallevia.Common.HelpSupport.Help
{
	/// <summary>A tree node that can carry help support (the host's help looks it up by Name).</summary>
	public class CTreeNode : TreeNode
	{
		public CTreeNode(string strText, int iImageIndex, int iSelectedImageIndex)
			: base(strText, iImageIndex, iSelectedImageIndex)
		{
		}
	}

	/// <summary>Help support of one help file: objects, controls and tree nodes registered for context help.</summary>
	public class CHelp : IDisposable
	{
		private readonly string m_strHelpFile;
		private readonly string m_strHelpPath;
		private readonly ArrayList m_oRegistered = new ArrayList();
		private string m_strLanguage = "";

		public CHelp(string strHelpFile, string strHelpPath)
		{
			m_strHelpFile = strHelpFile;
			m_strHelpPath = strHelpPath;
		}

		public void AddHelpSupport(object oObject)
		{
			if (oObject != null && !m_oRegistered.Contains(oObject))
				m_oRegistered.Add(oObject);
		}

		public void AddHelpSupport(Control oControl)
		{
			AddHelpSupport((object)oControl);
		}

		public void AddHelpSupport(CTreeNode oTreeNode)
		{
			AddHelpSupport((object)oTreeNode);
		}

		public void RemoveHelpSupport(Control oControl)
		{
			m_oRegistered.Remove(oControl);
		}

		public void SetNationalLanguage(string strLanguage)
		{
			m_strLanguage = strLanguage;
		}

		public void Dispose()
		{
			m_oRegistered.Clear();
		}
	}
}
