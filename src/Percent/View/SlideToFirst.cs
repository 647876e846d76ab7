/*
 * Scrolls the attached ScrollRect back to its start each time the cross promotion reports SHOW;
 * other states are ignored.
 */
namespace Percent.View {
	using UnityEngine;
	using UnityEngine.UI;
	
	public class SlideToFirst : MonoBehaviour
	{
		public CrossPromotion crossPromotion;
		private ScrollRect scrollRect;
		void Awake()
		{
			crossPromotion.onStateChange += onCrossPromotionStateChange;
			scrollRect = GetComponent<ScrollRect>();
		}

		void onCrossPromotionStateChange(CrossPromotion.Status state)
		{
			if(state != CrossPromotion.Status.SHOW)
				return;
			move();

		}
		internal void move()
		{
			// (0,1) is the top-left end.
			scrollRect.normalizedPosition = new Vector2(0,1);
		}

	}
}
