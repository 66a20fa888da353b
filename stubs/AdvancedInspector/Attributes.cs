// Stand-in for AdvancedInspector: the inspector attributes the scripts carry.
using System;

namespace AdvancedInspector {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
	public class AdvancedInspectorAttribute : Attribute {
		public AdvancedInspectorAttribute(bool inspectDefaultItems = false) { }
	}

	/// <summary>With a member name, the item shows only while that member equals condition.</summary>
	public class InspectAttribute : Attribute {
		public InspectAttribute() { }
		public InspectAttribute(string memberName, bool condition = true) { }
	}

	public enum HelpType { Info }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HelpAttribute : Attribute {
		public HelpAttribute(HelpType type, string message) { }
	}

	public class GroupAttribute : Attribute {
		public string Description { get; set; }
		public GroupAttribute(string name) { }
	}

	/// <summary>enumType names the collection's entries by that enum's values.</summary>
	public class CollectionAttribute : Attribute {
		public bool AlwaysExpanded { get; set; }
		public CollectionAttribute() { }
		public CollectionAttribute(Type enumType) { }
	}

	public class ExpandableAttribute : Attribute {
		public bool AlwaysExpanded { get; set; }
	}

	public class ReadOnlyAttribute : Attribute { }

	public class CreateDerivedAttribute : Attribute { }

	public enum TextFieldType { Tag }

	public class TextFieldAttribute : Attribute {
		public TextFieldAttribute(TextFieldType type) { }
	}
}
