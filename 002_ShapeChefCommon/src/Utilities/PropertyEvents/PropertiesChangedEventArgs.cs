using System;
using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.PropertyEvents
{
	/// <summary>
	/// Provides arguments for after properties were changed.
	/// </summary>
	public class PropertiesChangedEventArgs<T> : EventArgs
		where T : struct, IConvertible
	{
		IEnumerable<T> properties;

		public PropertiesChangedEventArgs(IEnumerable<T> properties)
		{
			this.properties = properties;
		}

		/// <summary>
		/// Gets the properties that were changed.
		/// </summary>
		public IEnumerable<T> Properties
		{
			get { return this.properties; }
		}
	}
}
