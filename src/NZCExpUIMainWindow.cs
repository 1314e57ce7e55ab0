using System;
using System.Drawing;
using System.Windows.Forms;

using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Experiment.Service;
using Melbelor.ZAF.Text;

namespace Melbelor.ZAF.Experiment.UI
{
	/// <summary>
	/// The main window: the grid of the experiment's morphological variables with its buttons.
	/// </summary>
	internal class NZCExpUIMainWindow : Form, NZIBaseUIMainInterface
	{
		#region Instance data
		private NZCExpSExperiment m_experiment;
		#endregion Instance data

		#region Construction and destruction
		/// <summary>
		/// Constructor.
		/// </summary>
		public NZCExpUIMainWindow(NZCExpSExperiment experiment)
		{
			m_experiment = experiment;
			Text = NZCTxtStrings.ApplicationName;
			ClientSize = new Size(700, 400);

			DataGridView dataGridView = new DataGridView { Dock = DockStyle.Fill };
			Button btnAddVariable = new Button { Text = NZCTxtStrings.Add };
			Button btnEditVariable = new Button { Text = NZCTxtStrings.Edit };
			Button btnDeleteVariables = new Button { Text = NZCTxtStrings.Delete };
			FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			pnlButtons.Controls.AddRange(new Control[] { btnAddVariable, btnEditVariable, btnDeleteVariables });
			Controls.Add(dataGridView);
			Controls.Add(pnlButtons);

			new NZCExpUIGridControllerMorphologyVariables(dataGridView, btnAddVariable, btnEditVariable, btnDeleteVariables, this);
		}
		#endregion Construction and destruction

		#region Properties
		/// <summary>
		/// The open experiment.
		/// </summary>
		public NZCExpSExperiment Experiment => m_experiment;
		#endregion Properties

		#region Start
		/// <summary>
		/// Opens the experiment file named on the command line and shows the main window.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.Run(new NZCExpUIMainWindow(NZCExpSExperiment.Open(args[0])));
		}
		#endregion Start
	}
}
