/*
 * Defines protobuf-net message contracts for three item kinds, ITEM_DOUBLEBRICK, ITEM_MULTIBRICK
 * and ITEM_SINGLEBRICK, each a flat record of id, type, name and icon, plus one wrapper per kind
 * that holds a repeated list of them. The three item classes use the same four field numbers and
 * encodings, so their wire bytes have the same layout and only the contract names differ. Field
 * numbers, not property names, identify each value on the wire, so they must stay fixed for both
 * ends to agree. Every class keeps fields it does not declare through IExtensible, so those fields
 * survive a read followed by a re-write.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace comm_deploy
{
	/// <summary>
	/// One item record; Serializable also makes it usable with standard .NET serializers besides
	/// protobuf.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_DOUBLEBRICK")]
	public class ITEM_DOUBLEBRICK : global::ProtoBuf.IExtensible
	{
		public ITEM_DOUBLEBRICK() {}
		
		private uint _item_id;
		/// <summary>
		/// Field 1 is marked required, so protobuf-net always writes it, even when it is 0, and
		/// expects it when reading.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint item_id
		{
			get { return _item_id; }
			set { _item_id = value; }
		}
		private uint _item_type = default(uint);
		/// <summary>
		/// Optional numbers are written only when they differ from the DefaultValue attribute, so
		/// an item_type of 0 is not sent and reads back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint item_type
		{
			get { return _item_type; }
			set { _item_type = value; }
		}
		/// <summary>
		/// Strings start as string.Empty to match DefaultValue(""), so a name that was absent on
		/// the wire reads as empty rather than null.
		/// </summary>
		private string _item_name = string.Empty;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"item_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_name
		{
			get { return _item_name; }
			set { _item_name = value; }
		}
		private string _item_icon = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"item_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_icon
		{
			get { return _item_icon; }
			set { _item_icon = value; }
		}
		/// <summary>
		/// Stores wire fields this class does not declare, so they are written back out when the
		/// object is serialized again.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// Explicit interface member called by protobuf-net; with createIfMissing false it leaves
		/// extensionObject null when nothing was stored.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Wrapper whose only field, number 1, is a repeated ITEM_DOUBLEBRICK list.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_DOUBLEBRICK_ARRAY")]
	public class ITEM_DOUBLEBRICK_ARRAY : global::ProtoBuf.IExtensible
	{
		public ITEM_DOUBLEBRICK_ARRAY() {}
		
		/// <summary>
		/// The list is readonly and created up front, so items is never null; on reading,
		/// protobuf-net appends decoded entries to it, and an empty list writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<ITEM_DOUBLEBRICK> _items = new global::System.Collections.Generic.List<ITEM_DOUBLEBRICK>();
		[global::ProtoBuf.ProtoMember(1, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<ITEM_DOUBLEBRICK> items
		{
			get { return _items; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Same four fields, numbers and encodings as ITEM_DOUBLEBRICK, under its own contract name.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_MULTIBRICK")]
	public class ITEM_MULTIBRICK : global::ProtoBuf.IExtensible
	{
		public ITEM_MULTIBRICK() {}
		
		private uint _item_id;
		/// <summary>
		/// TwosComplement on a uint is a plain varint, so ids below 128 take one byte and larger
		/// ids take more.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint item_id
		{
			get { return _item_id; }
			set { _item_id = value; }
		}
		private uint _item_type = default(uint);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint item_type
		{
			get { return _item_type; }
			set { _item_type = value; }
		}
		private string _item_name = string.Empty;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"item_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_name
		{
			get { return _item_name; }
			set { _item_name = value; }
		}
		private string _item_icon = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"item_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_icon
		{
			get { return _item_icon; }
			set { _item_icon = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Wrapper for a repeated ITEM_MULTIBRICK list in field 1; the property has no setter, so
	/// callers add entries through items.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_MULTIBRICK_ARRAY")]
	public class ITEM_MULTIBRICK_ARRAY : global::ProtoBuf.IExtensible
	{
		public ITEM_MULTIBRICK_ARRAY() {}
		
		private readonly global::System.Collections.Generic.List<ITEM_MULTIBRICK> _items = new global::System.Collections.Generic.List<ITEM_MULTIBRICK>();
		[global::ProtoBuf.ProtoMember(1, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<ITEM_MULTIBRICK> items
		{
			get { return _items; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Same layout as the other two item records.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_SINGLEBRICK")]
	public class ITEM_SINGLEBRICK : global::ProtoBuf.IExtensible
	{
		public ITEM_SINGLEBRICK() {}
		
		private uint _item_id;
		/// <summary>
		/// Required like the other item ids, so every single-brick record carries an id on the
		/// wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint item_id
		{
			get { return _item_id; }
			set { _item_id = value; }
		}
		private uint _item_type = default(uint);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint item_type
		{
			get { return _item_type; }
			set { _item_type = value; }
		}
		private string _item_name = string.Empty;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"item_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_name
		{
			get { return _item_name; }
			set { _item_name = value; }
		}
		private string _item_icon = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"item_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string item_icon
		{
			get { return _item_icon; }
			set { _item_icon = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Wrapper for a repeated ITEM_SINGLEBRICK list in field 1.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ITEM_SINGLEBRICK_ARRAY")]
	public class ITEM_SINGLEBRICK_ARRAY : global::ProtoBuf.IExtensible
	{
		public ITEM_SINGLEBRICK_ARRAY() {}
		
		private readonly global::System.Collections.Generic.List<ITEM_SINGLEBRICK> _items = new global::System.Collections.Generic.List<ITEM_SINGLEBRICK>();
		[global::ProtoBuf.ProtoMember(1, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<ITEM_SINGLEBRICK> items
		{
			get { return _items; }
		}
		/// <summary>
		/// Unknown fields of the wrapper itself are kept here, separately from those of each item.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
