using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	/// <summary>
	/// The parameter editor of V0100 (it fits V0101's parameters), plus ReadOnlyMode for
	/// Device_Property_Dlg.
	/// </summary>
	public class Device_PropertyCtrl : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Device_PropertyCtrl
	{
		private bool m_bReadOnlyMode = false;

		public Device_PropertyCtrl(Device_Device oDevice) : base(oDevice)
		{
		}

		/// <summary>
		/// Shows the parameters without letting them be changed: the editor stays disabled even
		/// when the record state would enable it.
		/// </summary>
		public bool ReadOnlyMode
		{
			get { return m_bReadOnlyMode; }
			set
			{
				m_bReadOnlyMode = value;
				Enabled = !value;
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (m_bReadOnlyMode && Enabled)
				Enabled = false;
			else
				base.OnEnabledChanged(e);
		}
	}
}
