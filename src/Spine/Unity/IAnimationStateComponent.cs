/*
 * Contract for components that expose a read-only AnimationState property.
 */
namespace Spine.Unity
{
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
