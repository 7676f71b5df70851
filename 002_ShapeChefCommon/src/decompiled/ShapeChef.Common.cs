/*
 * Declares contracts without behavior: requests that run blocking or through callbacks, report
 * progress and can be aborted; objects announcing name changes before and after; collections
 * raising events on add and remove, one kept in name order; registry view values; and line-based
 * log sinks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantevex.ShapeChef.Common.Utilities.Collections.Observable;

namespace Lantevex.ShapeChef.Common.Utilities.Requests
{
	public interface IRequestBase
	{
		bool IsAborted { get; }
		event EventHandler<ProgressEventArgs> Progress;
		event EventHandler Complete;
		void Abort();
	}
	public interface IRequest : IRequestBase
	{
		void Execute();
		/// <summary>
		/// The asynchronous form hands back no value and has separate callbacks for success and for
		/// failure.
		/// </summary>
		void ExecuteAsync(Action onComplete, Action<Exception> onError);
	}
	public interface IRequest<T> : IRequestBase
	{
		T Execute();
		/// <summary>
		/// Here the success callback receives the T that the blocking Execute returns.
		/// </summary>
		void ExecuteAsync(Action<T> onComplete, Action<Exception> onError);
	}
}
namespace Lantevex.ShapeChef.Common.Utilities
{
	public delegate void ProgressDelegate(double progress);
	public interface INamed
	{
		string Name { get; set; }
		event EventHandler NameChanging;
		event EventHandler NameChanged;
	}
}
namespace Lantevex.ShapeChef.Common.Utilities.Collections
{
	public enum ModificationType
	{
		None,
		Inserted,
		Deleted
	}
}
namespace Lantevex.ShapeChef.Common.Utilities.Collections.Observable
{
	public interface IObservableCollection<T> : IEnumerable<T>, ICollection<T>, IEnumerable
	{
		event EventHandler<ItemEventArgs<T>> Added;
		event EventHandler<ItemEventArgs<T>> Removed;
		bool IsSynchronized { get; }
		object SyncRoot { get; }
	}
	public interface IObservableList<T> : IEnumerable<T>, ICollection<T>, IList<T>, IObservableCollection<T>, IEnumerable
	{
		void Sort(Comparison<T> comparison);
	}
}
namespace Lantevex.ShapeChef.Common.Utilities.Collections.Ordered.ByName
{
	/// <summary>
	/// Items must implement INamed; unlike IObservableList, this exposes only a get-only indexer
	/// and IndexOf, with no Insert or Sort.
	/// </summary>
	public interface IOrderedByNameCollection<T> : IEnumerable<T>, ICollection<T>, IObservableCollection<T>, IEnumerable where T : INamed
	{
		event EventHandler OrderChanged;
		ReadOnlyCollection<T> AsReadOnly();
		int IndexOf(T item);
		T this[int index] { get; }
	}
}
namespace Lantevex.ShapeChef.Common.Utilities.Registry
{
	public enum RegistryViewEx
	{
		Default = 0x0,
		Registry64 = 0x100,
		Registry32 = 0x200
	}
}
namespace Lantevex.ShapeChef.Common.Utilities.Logging
{
	public interface ILogListener : IDisposable
	{
		void WriteLine(string message);
	}
}
