/*
 * Base for protocol messages that carry an integer type code; its serialize hooks return the
 * stream unchanged, and it offers a shallow clone.
 */
using System;
using Protocols.Util;

namespace Protocols
{
	public abstract class Protocol : System.ICloneable, Protocols.Util.ISerializable
	{
		public Protocol(int type) { this.type = type; }
		public Protocol() : this(0) { }
		#region ICloneable members
		object System.ICloneable.Clone() { return Clone(); }
		#endregion

		public int type { get; set; }

		#region Serialize&Deserialize
		public virtual BinaryOutputStream Serialize(BinaryOutputStream output) { return output; }
		public virtual BinaryInputStream Deserialize(BinaryInputStream input) { return input; }
		#endregion

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so any reference-typed fields in subclasses end
		/// up shared between the copy and the original.
		/// </summary>
		public Protocol Clone() { return (Protocol)MemberwiseClone(); }
	} // Protocol
}
