namespace Lantevex.QuataTor.Common.Utilities
{
	/// <summary>
	/// Provides a class that allows synchronized
	/// access to a value.
	/// </summary>
	public class SynchronizedValue<T>
	{
		private T value;
		private object lockToken;

		public SynchronizedValue()
		{
			this.lockToken = new object();
		}

		public SynchronizedValue(T value)
			: this()
		{
			this.lockToken = new object();
			this.Value = value;
		}

		public SynchronizedValue(T value, object lockToken)
		{
			this.lockToken = lockToken;
			this.Value = value;
		}

		/// <summary>
		/// Gets the lock token.
		/// </summary>
		public object LockToken
		{
			get { return this.lockToken; }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public T Value
		{
			get
			{
				T value;
				lock (this.LockToken)
				{
					value = this.value;
				}
				return value;
			}
			set
			{
				lock (this.LockToken)
				{
					this.value = value;
				}
			}
		}
	}
}
