/*
 * Exercises the main window against a real experiment file in the temp folder. Each test gets a
 * fresh file with three variables and two subject values, then drives buttons, double clicks and
 * threads. It checks both the grid and the file read back. Modal forms would block the calling
 * test, so Drive starts a WinForms timer before the blocking call, and the timer acts on the modal
 * form from inside its message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Melbelor.ZAF.Experiment.Service;
using Melbelor.ZAF.Experiment.UI;
using Melbelor.ZAF.Morphology.UI;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Xunit;

namespace Melbelor.ZAF.Tests
{
	/// <summary>
	/// The jobs of the main window's morphological variables grid, with modal dialogs driven by a timer.
	/// </summary>
	public class NZCExpUIMainWindowTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance keeps tests from sharing a file; Open on the missing file
		/// gives an empty experiment.
		/// </summary>
		private string m_strFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
		private NZCExpSExperiment m_experiment;
		private NZCExpUIMainWindow m_window;
		private DataGridView m_grid;

		public NZCExpUIMainWindowTests()
		{
			m_experiment = NZCExpSExperiment.Open(m_strFileName);
			// IDs come from the highest ID plus one, so Shape, Colour and Length get 1, 2 and 3.
			m_experiment.AddNewMorphologyVariable("Shape", MorphologyVariableType.TextTimeSeries, "Leaf shape", new List<string> { "A", "B" }.AsReadOnly());
			m_experiment.AddNewMorphologyVariable("Colour", MorphologyVariableType.TextTimeSeries, "Leaf colour", new List<string>().AsReadOnly());
			m_experiment.AddNewMorphologyVariable("Length", MorphologyVariableType.NumericSingleInstance, "Leaf length", new List<string>().AsReadOnly());
			// Both values belong to Shape (ID 1); they go into the list directly, so they reach
			// the file only with the next save.
			m_experiment.SubjectValues.Add(new NZCExpSSubjectValue { Subject = "P1", VariableID = 1, Value = "A" });
			m_experiment.SubjectValues.Add(new NZCExpSSubjectValue { Subject = "P2", VariableID = 1, Value = "B" });
			m_window = new NZCExpUIMainWindow(m_experiment);
			m_window.Show();
			m_grid = All(m_window).OfType<DataGridView>().Single();
		}

		public void Dispose()
		{
			m_window.Dispose();
			File.Delete(m_strFileName);
		}

		[Fact]
		public void ListsVariablesAndEnablesEditAndDeleteWithSelection()
		{
			Assert.Equal(new[] { "Variable", "Type", "Method", "Description" }, m_grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
			Assert.Equal(new[] { "Shape", "TextTimeSeries", "Observation", "The observed classes \"A\", \"B\". Leaf shape" }, Row(0));
			Assert.Equal(new[] { "Colour", "TextTimeSeries", "Observation", "The observed classes -. Leaf colour" }, Row(1));
			Assert.Equal(new[] { "Length", "NumericSingleInstance", "Measurement", "Leaf length" }, Row(2));

			Button btnEdit = FindButton(NZCTxtStrings.Edit), btnDelete = FindButton(NZCTxtStrings.Delete);
			m_grid.ClearSelection();
			Assert.False(btnEdit.Enabled || btnDelete.Enabled);
			// With full-row selection, setting the current cell selects row 1.
			m_grid.CurrentCell = m_grid[0, 1];
			Assert.True(btnEdit.Enabled && btnDelete.Enabled);
			m_grid.ClearSelection();
			Assert.False(btnEdit.Enabled || btnDelete.Enabled);
		}

		[Fact]
		public void DeleteAsksAndRemovesVariablesWithTheirSubjectData()
		{
			m_grid.Rows[0].Selected = true;
			m_grid.Rows[1].Selected = true;
			Assert.True(m_experiment.IsVariableUsedBySubjects(1));

			using (Drive(form => form.DialogResult = DialogResult.No))
			{
				FindButton(NZCTxtStrings.Delete).PerformClick();
			}
			Assert.Equal(3, m_grid.Rows.Count);

			using (Drive(form => form.DialogResult = DialogResult.Yes))
			{
				FindButton(NZCTxtStrings.Delete).PerformClick();
			}
			// Shape and Colour are gone, and so are both subject values, since both were for ID 1.
			Assert.Equal(new[] { "Length" }, m_grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
			NZCExpSExperiment experimentRead = NZCExpSExperiment.Open(m_strFileName);
			Assert.Equal(new[] { "Length" }, experimentRead.Variables.Select(v => v.Name));
			Assert.Empty(experimentRead.SubjectValues);
			Assert.False(m_experiment.IsVariableUsedBySubjects(1));
		}

		[Fact]
		public void ChangeFromAnotherThreadRefillsTheGridOnTheUIThread()
		{
			List<int> threadIDs = new List<int>();
			m_grid.RowsAdded += (sender, e) => threadIDs.Add(Thread.CurrentThread.ManagedThreadId);
			// The delete, its save and its change event run on the worker thread; DoEvents keeps
			// the UI thread's messages flowing until that thread ends.
			Thread thread = new Thread(() => m_experiment.DeleteMorphologyVariables(m_experiment.Variables.Take(1).ToList()));
			thread.Start();
			while (thread.IsAlive)
			{
				Application.DoEvents();
			}
			// Two RowsAdded events, matching the two variables left, and both on the test's own
			// thread.
			Assert.Equal(Enumerable.Repeat(Thread.CurrentThread.ManagedThreadId, 2), threadIDs);
		}

		[Fact]
		public void AddOpensTheDialogAndAddsTheVariable()
		{
			using (Drive(form =>
			{
				All(form).OfType<TextBox>().First().Text = "Width";
				All(form).OfType<ComboBox>().Single().SelectedItem = MorphologyVariableType.TextSingleInstance;
				// A row added in add mode has a null Tag, so it counts as a new value.
				All(form).OfType<DataGridView>().Single().Rows.Add("Wide");
				form.AcceptButton.PerformClick();
			}))
			{
				FindButton(NZCTxtStrings.Add).PerformClick();
			}
			Assert.Equal(new[] { "Width", "TextSingleInstance", "Observation", "" }, Row(3));
			Assert.Equal(new[] { "Wide" }, m_experiment.Variables[3].PredefinedValueStrings);
		}

		[Fact]
		public void DoubleClickEditsVariableAndRenamesAndDeletesSubjectValues()
		{
			using (Drive(form =>
			{
				DataGridView gridValues = All(form).OfType<DataGridView>().Single();
				// Editing Shape: A is renamed to Round and B's row is removed, so P2's value B is
				// deleted and P1's A becomes Round, leaving one subject value.
				gridValues.Rows[0].Cells[0].Value = "Round";
				gridValues.Rows.RemoveAt(1);
				All(form).OfType<TextBox>().First().Text = "Form";
				form.AcceptButton.PerformClick();
			}))
			{
				// OnCellMouseDoubleClick is protected, so reflection raises the double click on
				// cell 0 of row 0.
				typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_grid,
					new object[] { new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)) });
			}
			Assert.Equal("Form", Row(0)[0]);
			NZCExpSExperiment experimentRead = NZCExpSExperiment.Open(m_strFileName);
			Assert.Equal(new[] { "Round" }, experimentRead.Variables[0].PredefinedValueStrings);
			Assert.Equal("Round", experimentRead.SubjectValues.Single().Value);
		}

		[Fact]
		public void DialogRefusesEmptyOrOtherVariablesNameAndKeepsOwnName()
		{
			NZCMrphUIDlgAddEditMorphologyVariable dlg = new NZCMrphUIDlgAddEditMorphologyVariable(m_experiment.Variables[0], m_experiment,
				new List<string> { "Shape", "Colour" });
			dlg.Show();
			foreach (string strName in new[] { " ", "Colour", "Shape" })
			{
				bool bRefused = false;
				All(dlg).OfType<TextBox>().First().Text = strName;
				using (Drive(form => { bRefused = true; form.Close(); }))
				{
					dlg.AcceptButton.PerformClick();
				}
				// A blank name and the other variable's name open a modal message, which the step
				// closes; the edited variable's own name is accepted.
				Assert.Equal(strName != "Shape", bRefused);
				Assert.Equal(strName == "Shape", dlg.DialogResult == DialogResult.OK);
			}
			dlg.Dispose();
		}

		#region Helper functions
		/// <summary>
		/// Runs a step on the next modal form, from a timer that ticks in that form's message loop.
		/// </summary>
		private static System.Windows.Forms.Timer Drive(Action<Form> step)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				// The most recently opened modal form; until one exists the tick does nothing and
				// the timer keeps waiting.
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (form != null)
				{
					// Stopped before the step so the step runs once, even if it opens or closes
					// forms.
					timer.Stop();
					step(form);
				}
			};
			timer.Start();
			// Returned for a using block, whose Dispose stops the timer if no modal form appeared.
			return timer;
		}

		private static IEnumerable<Control> All(Control parent)
		{
			// Depth first, each control before its descendants, so First finds the name box ahead
			// of the description box.
			return parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));
		}

		private Button FindButton(string strText)
		{
			return All(m_window).OfType<Button>().Single(b => b.Text == strText);
		}

		private string[] Row(int intRowIndex)
		{
			return m_grid.Rows[intRowIndex].Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
		}
		#endregion Helper functions
	}
}
