using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.PropertyEvents
{
	/// <summary>
	/// Provides arguments for before properties are changed.
	/// </summary>
	public class PropertiesChangingEventArgs<T> : CancelEventArgs
		where T : struct, IConvertible
	{
		IDictionary<T, object> propertyValues;

		public PropertiesChangingEventArgs(IDictionary<T, object> propertyValues)
		{
			this.propertyValues = propertyValues;
		}

		/// <summary>
		/// Gets the properties that are changing and their
		/// respective changed values.
		/// </summary>
		public IDictionary<T, object> PropertyValues
		{
			get { return this.propertyValues; }
		}
	}
}
