using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses_1;

namespace Melbelor.ZAF.Experiment.Service
{
	/// <summary>
	/// A value that a subject has recorded for a variable.
	/// </summary>
	public class NZCExpSSubjectValue
	{
		public string Subject { get; set; }
		public int VariableID { get; set; }
		public string Value { get; set; }
	}

	/// <summary>
	/// The experiment: its variables and the subjects' values, kept in an XML file.
	/// </summary>
	public class NZCExpSExperiment
	{
		#region Instance data
		private string m_strFileName;
		#endregion Instance data

		#region Properties
		public List<NZCVlstSVariable1> Variables { get; set; } = new List<NZCVlstSVariable1>();
		public List<NZCExpSSubjectValue> SubjectValues { get; set; } = new List<NZCExpSSubjectValue>();

		/// <summary>
		/// Raised after each change, once the file is saved.
		/// </summary>
		public event ApplicationEventHandler ExperimentChanged;
		#endregion Properties

		#region Construction and destruction
		/// <summary>
		/// Reads an experiment file; a file that does not exist yet gives an empty experiment that saves there.
		/// </summary>
		public static NZCExpSExperiment Open(string strFileName)
		{
			NZCExpSExperiment experiment = new NZCExpSExperiment();

			if (File.Exists(strFileName))
			{
				using (FileStream stream = File.OpenRead(strFileName))
				{
					experiment = (NZCExpSExperiment)new XmlSerializer(typeof(NZCExpSExperiment)).Deserialize(stream);
				}
			}

			experiment.m_strFileName = strFileName;
			return experiment;
		}
		#endregion Construction and destruction

		#region Variables
		/// <summary>
		/// Gets the variables of a type that are selected for a measurement type, in file order.
		/// </summary>
		public List<NZCVlstSVariable1> GetVariablesSelectedForMeasurementType(VariableType variableType, MeasurementType measurementType)
		{
			return Variables.FindAll(v => v.VariableType == variableType && v.MeasurementType == measurementType);
		}

		/// <summary>
		/// Adds a custom morphological variable.
		/// </summary>
		public void AddNewMorphologyVariable(string strName, MorphologyVariableType type, string strDescription, ReadOnlyCollection<string> values)
		{
			Variables.Add(new NZCVlstSVariable1
			{
				ID = Variables.Select(v => v.ID).DefaultIfEmpty().Max() + 1,
				Name = strName,
				Description = strDescription,
				VariableType = VariableType.Custom,
				MeasurementType = MeasurementType.Morphology,
				Tag = type,
				PredefinedValueStrings = new List<string>(values)
			});

			Save(ApplicationEvent.MorphologyVariablesAdded);
		}

		/// <summary>
		/// Changes a morphological variable; deleted and renamed values change in the subjects' data too.
		/// </summary>
		public void UpdateMorphologyVariable(NZCVlstSVariable1 variable, string strName, MorphologyVariableType type, string strDescription,
			List<string> deletedValues, Dictionary<string, string> renamedValues)
		{
			variable.Name = strName;
			variable.Tag = type;
			variable.Description = strDescription;
			variable.PredefinedValueStrings = variable.PredefinedValueStrings.Where(s => !deletedValues.Contains(s))
				.Select(s => renamedValues.ContainsKey(s) ? renamedValues[s] : s).ToList();

			SubjectValues.RemoveAll(v => v.VariableID == variable.ID && deletedValues.Contains(v.Value));
			foreach (NZCExpSSubjectValue value in SubjectValues.Where(v => v.VariableID == variable.ID && renamedValues.ContainsKey(v.Value)))
			{
				value.Value = renamedValues[value.Value];
			}

			Save(ApplicationEvent.MorphologyVariableUpdated);
		}

		/// <summary>
		/// Deletes variables and the subjects' values for them.
		/// </summary>
		public void DeleteMorphologyVariables(List<NZCVlstSVariable1> variables)
		{
			Variables.RemoveAll(variables.Contains);
			SubjectValues.RemoveAll(v => variables.Exists(variable => variable.ID == v.VariableID));

			Save(ApplicationEvent.MorphologyVariablesDeleted);
		}

		/// <summary>
		/// True when a subject has a value for the variable.
		/// </summary>
		public bool IsVariableUsedBySubjects(int intVariableID)
		{
			return SubjectValues.Exists(v => v.VariableID == intVariableID);
		}
		#endregion Variables

		#region Helper functions
		/// <summary>
		/// Saves the file, then raises the change event.
		/// </summary>
		private void Save(ApplicationEvent e)
		{
			using (FileStream stream = File.Create(m_strFileName))
			{
				new XmlSerializer(typeof(NZCExpSExperiment)).Serialize(stream, this);
			}

			ExperimentChanged?.Invoke(e, null);
		}
		#endregion Helper functions
	}
}
