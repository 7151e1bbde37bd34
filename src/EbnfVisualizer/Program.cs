using System;
using System.Windows.Forms;

namespace EbnfVisualizer
{
	/// <summary>
	/// Einstiegspunkt der Anwendung
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Startet das Hauptfenster
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
