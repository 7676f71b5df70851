/*
 * Holds a DiagramApplication and a ControlFactory that the constructor rejects when null, and
 * hands them out through IDataBound. Both renderer getters return the same application object and
 * the session getter returns the factory.
 */
using System;
using System.Windows.Forms;

internal sealed class ContextBinding : IBorderRenderer, IDataBound, IDisposable
{
	/// <summary>
	/// Set only in the constructor through the private setter, so it stays non-null for the
	/// object's lifetime.
	/// </summary>
	private DiagramApplication application;
	private ControlFactory factory;

	public ContextBinding(DiagramApplication application, ControlFactory factory)
	{
		if (application == null)
		{
			throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602828777));
		}
		if (factory == null)
		{
			throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602828737));
		}
		Application = application;
		Factory = factory;
	}

	public DiagramApplication Application
	{
		get { return application; }
		private set { application = value; }
	}

	public ControlFactory Factory
	{
		get { return factory; }
		private set { factory = value; }
	}

	/// <summary>
	/// GetRenderer and GetBorderRenderer are explicit interface members, so callers reach them only
	/// through an IDataBound reference.
	/// </summary>
	DiagramApplication IDataBound.GetRenderer()
	{
		return Application;
	}

	DiagramApplication IDataBound.GetBorderRenderer()
	{
		return Application;
	}

	ControlFactory IDataBound.GetSession()
	{
		return Factory;
	}

	public void Dispose()
	{
	}
}
