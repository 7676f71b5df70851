using System;
using System.ComponentModel;

namespace Lantevex.QuataTor.Common.Utilities.PropertyEvents
{
	/// <summary>
	/// Provides arguments for before a property is changed.
	/// </summary>
	public class PropertyChangingEventArgs<T> : CancelEventArgs
		where T : struct, IConvertible
	{
		T property;
		object value;

		public PropertyChangingEventArgs(T property, object value)
		{
			this.property = property;
			this.value = value;
		}

		/// <summary>
		/// Gets the property that is changing.
		/// </summary>
		public T Property
		{
			get { return this.property; }
		}

		/// <summary>
		/// Gets the value to which the property is changing.
		/// </summary>
		public object Value
		{
			get { return this.value; }
		}
	}
}
