/*
 * Lists Spine attachment kinds; Region is first, so it is the default.
 */
namespace Spine {
	public enum AttachmentType {
		Region, Boundingbox, Mesh, Linkedmesh, Path
	}
}
