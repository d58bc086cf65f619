/*
 * Sends TextWriter output into a Windows Forms TextBox by appending it; with a null box every
 * write is dropped.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for ControlTextWriter.
	/// </summary>
	public class ControlTextWriter : System.IO.TextWriter
	{
		private System.Windows.Forms.TextBox  _textBox;

		public ControlTextWriter( System.Windows.Forms.TextBox textBox )
		{
			_textBox = textBox;
	} 

		public override System.Text.Encoding Encoding 
		{
			get 
			{ 
				return System.Text.Encoding.Default; 
			}
		}

		public override void Write( string value ) 
		{
			if( _textBox != null )
			{
				// Each "\n" is replaced by the writer's NewLine so line breaks appear in the box.
				_textBox.AppendText( value.Replace( "\n", NewLine ) );
			}
		}

		public override void WriteLine( string value ) 
		{
			if( _textBox != null )
			{
				Write( value );
				_textBox.AppendText( NewLine );
			}
		}

		public override void Write( char value ) 
		{
			if( _textBox != null )
			{
				// Single characters are appended as they are, without newline translation.
				_textBox.AppendText( value.ToString() );
			}
		}
	}
}
