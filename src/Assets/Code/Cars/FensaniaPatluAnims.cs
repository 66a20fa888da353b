/*
 * Bundles fensania and patlu DrasatorAnimations as one serializable pair.
 */
using JetBrains.Annotations;
using System;

namespace Assets.Code.Cars {
	[Serializable]
	public class FensaniaPatluAnims {
		/// <summary>
		/// NotNull only hints analyzers; nothing checks it.
		/// </summary>
		[NotNull] public DrasatorAnimations fensania;
		[NotNull] public DrasatorAnimations patlu;
	}
}
