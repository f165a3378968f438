/*
 * Texture loading contract that loads from an atlas page and path and unloads an untyped texture,
 * plus wrap modes.
 */
namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}

	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}
}
