// Stand-in for SlimDX's message pump (see SlimDX.cs).
using System.Windows.Forms;

namespace SlimDX.Windows
{
	public delegate void MainLoop();

	public static class MessagePump
	{
		/// <summary>
		/// Shows the form and calls the loop over and over until the form closes.
		/// </summary>
		public static void Run(Form form, MainLoop mainLoop)
		{
			using (Timer timer = new Timer())
			{
				timer.Interval = 15;
				timer.Tick += delegate { mainLoop(); };
				timer.Start();
				Application.Run(form);
			}
		}
	}
}
