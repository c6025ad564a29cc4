#region Using Directives

using System;
using System.IO;

using Microsoft.Win32;

#endregion // Using Directives

namespace ElviDex.SDK.Util
{
	#region IRegistryMonitor interface

	/// <summary>
	/// Disposable, so whoever obtains a monitor owns it and should dispose it when finished.
	/// </summary>
	public interface IRegistryMonitor: IDisposable
	{
		#region Events

		event EventHandler RegChanged;
		/// <summary>
		/// Uses the System.IO ErrorEventHandler, so failures arrive as ErrorEventArgs carrying an
		/// exception.
		/// </summary>
		event ErrorEventHandler Error;

		#endregion // Events

		#region Properties

		/// <summary>
		/// A [Flags] value whose members combine; for example Key | Value is 0x0005, covering
		/// subkey and value changes.
		/// </summary>
		RegChangeNotifyFilter RegChangeNotifyFilter
		{ get; set; }

		bool IsMonitoring
		{ get; }

		#endregion // Properties

		#region Methods

		void Start();
		void Stop();

		#endregion // Methods
	}

	#endregion // IRegistryMonitor interface

	#region RegChangeNotifyFilter enum

	/// <summary>
	/// <para>Represents the types of changes that can be made to a
	/// registry key for which we'd like to be notified.</para>
	/// </summary>
	/// <remarks>
	/// <para>These flags are passed to the API functions that
	/// start a monitoring thread.</para>
	/// </remarks>

	[Flags]
	public enum RegChangeNotifyFilter
	{
		/// <summary>
		/// Notify the caller if a subkey is added or deleted.
		/// </summary>
		Key = 0x0001,
		/// <summary>
		/// Notify the caller of changes to the attributes of
		/// the key, such as the security descriptor
		/// information.
		/// </summary>
		Attribute = 0x0002,
		/// <summary>
		/// Notify the caller of changes to a value of the key.
		/// This can include adding or deleting a value, or
		/// changing an existing value.
		/// </summary>
		Value = 0x0004,
		/// <summary>
		/// Notify the caller of changes to the security
		/// descriptor of the key.
		/// </summary>
		Security = 0x0008
	}

	#endregion // RegChangeNotifyFilter enum
}
