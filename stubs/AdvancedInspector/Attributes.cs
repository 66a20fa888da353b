// Stand-in for AdvancedInspector: the inspector attributes the scripts carry.
using System;

namespace AdvancedInspector {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
	public class AdvancedInspectorAttribute : Attribute {
		public readonly bool inspectDefaultItems;
		public AdvancedInspectorAttribute(bool inspectDefaultItems = false) { this.inspectDefaultItems = inspectDefaultItems; }
	}

	/// <summary>With a member name, the item shows only while that member equals condition.</summary>
	public class InspectAttribute : Attribute {
		public readonly string memberName;
		public readonly bool condition;
		public InspectAttribute() { }
		public InspectAttribute(string memberName, bool condition = true) {
			this.memberName = memberName;
			this.condition = condition;
		}
	}

	public enum HelpType { None, Info, Warning, Error, Information = Info }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HelpAttribute : Attribute {
		public readonly HelpType type;
		public readonly string message;
		public HelpAttribute(HelpType type, string message) {
			this.type = type;
			this.message = message;
		}
	}

	public class GroupAttribute : Attribute {
		public readonly string name;
		public string Description { get; set; }
		public GroupAttribute(string name) { this.name = name; }
	}

	/// <summary>enumType names the collection's entries by that enum's values.</summary>
	public class CollectionAttribute : Attribute {
		public readonly Type enumType;
		public bool AlwaysExpanded { get; set; }
		public CollectionAttribute() { }
		public CollectionAttribute(Type enumType) { this.enumType = enumType; }
	}

	public class ExpandableAttribute : Attribute {
		public bool AlwaysExpanded { get; set; }
	}

	public class ReadOnlyAttribute : Attribute { }

	public class CreateDerivedAttribute : Attribute { }

	public enum TextFieldType { Standard, Password, Area, Tag, File, Folder }

	public class TextFieldAttribute : Attribute {
		public readonly TextFieldType type;
		public TextFieldAttribute(TextFieldType type) { this.type = type; }
	}
}
