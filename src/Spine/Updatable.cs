/*
 * A one-method update contract and a bone-update callback that receives an ISkeletonAnimation.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animatedSkeletonComponent);
}
