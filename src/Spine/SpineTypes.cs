/*
 * Small shared Spine contracts: parameterless updatables, path position, spacing and rotate modes,
 * FFD application, timelines applied between two times with events and an alpha, texture wrap
 * modes, and atlas texture loading.
 */
using System;

namespace Spine {
	public interface IUpdatable {
		void Update();
	}

	public enum PositionMode {
		Fixed, Percent
	}

	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}

	public interface IFfdAttachment {
		bool ApplyFFD (Attachment sourceAttachment);
	}

	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}

	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (object texture);
	}
}
