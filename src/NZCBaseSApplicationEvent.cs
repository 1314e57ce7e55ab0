namespace Melbelor.ZAF.Base.Service
{
	/// <summary>
	/// The changes that the experiment announces to the user interface.
	/// </summary>
	public enum ApplicationEvent
	{
		MorphologyVariablesAdded,
		MorphologyVariableUpdated,
		MorphologyVariablesDeleted
	}

	/// <summary>
	/// Handles an application event.
	/// </summary>
	public delegate void ApplicationEventHandler(ApplicationEvent e, NZCBaseSEventHintBase hint);

	/// <summary>
	/// Base class of the hints that can go with an application event.
	/// </summary>
	public class NZCBaseSEventHintBase
	{
	}
}
