using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melbelor.ZAF.VariableList.Service
{
	/// <summary>
	/// The kind of a variable.
	/// </summary>
	public enum VariableType
	{
		Custom
	}

	/// <summary>
	/// The measurement type that a variable is selected for.
	/// </summary>
	public enum MeasurementType
	{
		Morphology
	}

	/// <summary>
	/// The type of a morphological variable.
	/// </summary>
	public enum MorphologyVariableType
	{
		NumericSingleInstance,
		NumericTimeSeries,
		TextSingleInstance,
		TextTimeSeries
	}
}

namespace Melbelor.ZAF.VariableList.Service.DataClasses_1
{
	/// <summary>
	/// A variable of the experiment.
	/// </summary>
	[XmlInclude(typeof(MorphologyVariableType))]
	public class NZCVlstSVariable1
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public VariableType VariableType { get; set; }
		public MeasurementType MeasurementType { get; set; }

		/// <summary>
		/// For morphological variables: the MorphologyVariableType.
		/// </summary>
		public object Tag { get; set; }

		public List<string> PredefinedValueStrings { get; set; } = new List<string>();
	}
}
