/*
 * Defines one step of a firmware procedure. A step gives display names and a progress length, and
 * it can be run or edited against an IEShell. It also has check, prepare and run hooks for before,
 * during and after the boot loader, each taking the shell and a progress callback and returning
 * success.
 */
using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	public interface IFirmwareStep
	{
		string[] GetDisplayNames();
		Int64 GetProgressLength();

		// Required for editing
		int DoStep();
		void Edit(IEShell itfEShell);

		// Required for BootLoader-Preparation
		bool CheckStep_Pre_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);
		/// <summary>
		/// The pre and post phases each pair a check call with a prepare call.
		/// </summary>
		bool PrepareStep_Pre_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);

		// Required for BootLoader-Operation
		bool DoBootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);

		// Required for BootLoader-Post-Hook
		bool CheckStep_Post_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);
		bool PrepareStep_Post_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);
		bool DoPostBootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback);
	}
}
