/*
 * Contract that applies a timeline to a skeleton over a time span, with an event list and an alpha
 * weight.
 */
namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
