/*
 * Holds the fixed texts of the window, the dialog and the message boxes as constants.
 */
namespace Melbelor.ZAF.Text
{
	/// <summary>
	/// The texts of the user interface.
	/// </summary>
	internal static class NZCTxtStrings
	{
		public const string ApplicationName = "Melbelor ZAF";
		/// <summary>
		/// The tests expect the grid headers to read literally Variable, Type, Method and
		/// Description, so changing these texts breaks that check.
		/// </summary>
		public const string Variable = "Variable";
		public const string Type = "Type";
		public const string Method = "Method";
		public const string Description = "Description";
		public const string PredefinedValues = "Predefined values";
		public const string Measurement = "Measurement";
		public const string Observation = "Observation";
		public const string MorphologicalVariable = "Morphological variable";
		public const string Add = "Add...";
		public const string Edit = "Edit...";
		public const string Delete = "Delete";
		public const string OK = "OK";
		public const string Cancel = "Cancel";
	}

	/// <summary>
	/// The messages that the program shows.
	/// </summary>
	internal static class NZCTxtMessages
	{
		/// <summary>
		/// Four delete prompts: for one variable or several, each with or without subject data.
		/// </summary>
		public const string DeleteMorphologicalVariable = "Delete the selected morphological variable?";
		public const string DeleteMorphologicalVariables = "Delete the selected morphological variables?";
		public const string DeleteMorphologicalVariableWithData = "Subjects have data for the selected morphological variable. Delete the variable and its data?";
		public const string DeleteMorphologicalVariablesWithData = "Subjects have data for the selected morphological variables. Delete the variables and their data?";
		/// <summary>
		/// Shown by the dialog's OK check for a name that is blank after trimming, or that another
		/// variable already uses.
		/// </summary>
		public const string EmptyVariableName = "Enter a name for the variable.";
		public const string VariableNameExists = "Another variable has this name.";
	}
}
