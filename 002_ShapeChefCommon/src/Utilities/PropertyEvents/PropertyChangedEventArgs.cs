using System;

namespace Lantevex.QuataTor.Common.Utilities.PropertyEvents
{
	/// <summary>
	/// Provides arguments for after a property has changed.
	/// </summary>
	public class PropertyChangedEventArgs<T> : EventArgs
		where T : struct, IConvertible
	{
		T property;

		public PropertyChangedEventArgs(T property)
		{
			this.property = property;
		}

		/// <summary>
		/// Gets the property that was changed.
		/// </summary>
		public T Property
		{
			get { return this.property; }
		}
	}
}
