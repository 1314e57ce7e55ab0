using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Experiment.Service;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// The main window as the grid controllers see it.
	/// </summary>
	internal interface NZIBaseUIMainInterface
	{
		/// <summary>
		/// The open experiment.
		/// </summary>
		NZCExpSExperiment Experiment { get; }
	}

	/// <summary>
	/// Base class of the grid controllers: sets up a read-only grid and passes on the experiment's events.
	/// </summary>
	internal abstract class NZCBaseUIGridControllerBase
	{
		#region Instance data
		private DataGridView m_grid;
		private NZIBaseUIMainInterface m_mainInterface;
		#endregion Instance data

		#region Construction and destruction
		/// <summary>
		/// Constructor. The derived class fills the grid once its own data exists.
		/// </summary>
		protected NZCBaseUIGridControllerBase(DataGridView dataGridView, NZIBaseUIMainInterface mainInterface,
			ContextMenuStrip gridContextMenu, ContextMenuStrip rowContextMenu)
		{
			m_grid = dataGridView;
			m_mainInterface = mainInterface;

			m_grid.ContextMenuStrip = gridContextMenu;
			m_grid.RowTemplate.ContextMenuStrip = rowContextMenu;
			m_grid.ReadOnly = true;
			m_grid.AllowUserToAddRows = false;
			m_grid.AllowUserToDeleteRows = false;
			m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			CreateColumns();

			Experiment.ExperimentChanged += new ApplicationEventHandler(OnApplicationEvent);
		}
		#endregion Construction and destruction

		#region Properties
		/// <summary>
		/// The grid.
		/// </summary>
		protected DataGridView Grid => m_grid;

		/// <summary>
		/// The experiment of the main window.
		/// </summary>
		protected NZCExpSExperiment Experiment => m_mainInterface.Experiment;

		/// <summary>
		/// True while the grid is being refilled.
		/// </summary>
		protected bool IsFillingGrid { get; set; }
		#endregion Properties

		#region Grid
		/// <summary>
		/// Creates the columns.
		/// </summary>
		protected abstract void CreateColumns();

		/// <summary>
		/// Fills the grid.
		/// </summary>
		protected abstract void FillGrid();

		/// <summary>
		/// Adds a text box column.
		/// </summary>
		protected void AddTextBoxColumn(string strHeader, string strName, bool bReadOnly, bool bSortable,
			DataGridViewAutoSizeColumnMode autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells)
		{
			m_grid.Columns.Add(new DataGridViewTextBoxColumn
			{
				HeaderText = strHeader,
				Name = strName,
				ReadOnly = bReadOnly,
				SortMode = bSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
				AutoSizeMode = autoSizeMode
			});
		}
		#endregion Grid

		#region Event handling
		/// <summary>
		/// React to an application event.
		/// </summary>
		protected abstract void OnApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint);
		#endregion Event handling
	}
}
