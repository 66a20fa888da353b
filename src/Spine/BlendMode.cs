namespace Spine {

/// <summary>
/// Lower-case names are kept as they stand; renaming a member changes its ToString text.
/// </summary>
public enum BlendMode {
	/// <summary>Color mixing.</summary>
	normal,
	/// <summary>Color adding blend mode.</summary>
	additive,
	/// <summary>Color multiplication blend mode.</summary>
	multiply,
	/// <summary>Screen blending mode.</summary>
	screen
}
}
