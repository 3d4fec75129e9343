//  Paginated scroll rect
//  normalized position representation - http://forum.unity3d.com/threads/scroll-rect-normalizedposition-explained.263046/

using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Linq;
using bellebex.ui;

/// <summary>
/// Horizontal pager that snaps to whole pages; each child of content is one page, laid out side by
/// side at the viewport's width.
/// </summary>
public class HorizontalPaginatedScrollRect : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	public float minFlickSpeed = 200f;							//  The minimum speed for the drag, if the speed is below this value it will revert to the previous page. The minimum page pull speed is independently set.
	public float snapTweenTime = 0.2f;							//  The amount of time that it takes to tween the closest page when attempting to re-align
	public float pageTweenTime = 0.5f;							//  The amount of time that it takes to tween the next/previous page when scrolling
	public bool automaticallyResizeContent;						//  Whether or not the Content Rect should be resized on Update to match the Item Size
	public RectTransform content;								//  The Content Rect that contains the pages
	public RectTransform viewport;								//  The Viewport Rect for noting the size of the viewable area
	public int startPageIndex;									//  The initial page to start scrolling from

	private float[] _dragSpeeds = new float[3];					//  This is used to approximate the overall drag speed. This is set for the last 3 frames.
	private int _dragSpeedsIndex;								//  The index of the drag speeds for each frame
	private int _dragUpdateFrame;								//  The last frame with a drag update state

    private float tweenStartPosition;                           //  The normalized scroll position at the start of a tween
    private float tweenEndPosition = Single.NaN;                //  The final normalized scroll position at the end of a tween

	public event Action<float> OnNormalizedPositionChange = (a) => {};	// A callback which informs when the normalized position changes.
	public event Action<int> OnPageChange = (a) => {};					// A callback which informs when the scroll view index changes from a user dragging it.

    private Func<float, float> easingFunction = EasingFunctions.EaseOutCubic;
	
    public bool DragInProgress { get; private set; }			// Whether or not this component is currently being dragged.
	public bool MovementInProgress { get; private set; }		// Whether or not the Content Rect is currently tweening to a position or being dragged.

	//  Maps 0-1 scroll position to the content rect range
	public float NormalizedPosition {
		get {
			// Position 0 puts content at anchored x 0 (first page) and 1 at x = -(content -
			// viewport width). E.g. 3 pages of 400 in a 400 viewport: x = -400 gives 0.5.
			return 1f - ((content.anchoredPosition.x + ContentViewportWidthDelta) / ContentViewportWidthDelta);
		}
		set {
			// Inverse of the getter: 0.5 with a width delta of 800 gives offset -400.
			float offset = ContentViewportWidthDelta * (1f - value) - ContentViewportWidthDelta;
			content.anchoredPosition = new Vector2(offset, content.anchoredPosition.y);
		}
	}

	public int ClosestPageIndex {
		get { return ClosestPageIndexForNormalizedPosition(NormalizedPosition); }
	}

	private float ContentWidth { get { float size = content.rect.width; return size > 0 ? size : 0; } }
	private float ContentViewportWidthDelta { get { return content.rect.width - viewport.rect.width; } }
	private int NumPages { get { return content.childCount; } }
	private float PageWidth { get { return viewport.rect.width; } }
	private float NormalizedPageWidth { get { return NumPages > 0 && ContentWidth > 0 ? NumPages / ContentWidth : 0; } }
	private float MinTweenSpeed { get { return PageWidth /  pageTweenTime; } }

	void Start() {
		// Deferred so the viewport rect has its final size before pages are laid out from it.
		Invoke("Init", 0.01f);
	}

	void OnDisable() {
		EndTween();
	}

	#region Setup

	void Update() {
		if(automaticallyResizeContent) {
			content.sizeDelta = new Vector2(content.sizeDelta.x, viewport.sizeDelta.y);

			for(var i = 0; i < content.childCount; i++) {
				var child = content.GetChild(i) as RectTransform;
				child.sizeDelta = viewport.rect.size;
			}
		}
	}

	private void Init() {
		for(int i = 0; i < content.childCount; i++) {
			var child = content.GetChild(i) as RectTransform;
			// Top-left anchor and pivot let each page sit at x = i * viewport width from the
			// content's left edge.
			child.anchorMin = Vector2.up;
			child.anchorMax = Vector2.up;
			child.pivot = Vector2.up;
			child.sizeDelta = viewport.rect.size;
			child.anchoredPosition = new Vector2(i * viewport.rect.width, 0);
		}

		//	Adjust the content width and offset
		content.sizeDelta = new Vector2(viewport.rect.width * content.childCount, viewport.rect.height);

		// A negative start index leaves the content where it is.
		if(startPageIndex >= 0) {
			NormalizedPosition = NormalizedPositionForPageIndex(startPageIndex);
		}
	}

	private void MoveContent(float offset) {
		content.anchoredPosition = new Vector2(content.anchoredPosition.x + offset, content.anchoredPosition.y);
		OnNormalizedPositionChange(NormalizedPosition);
	}

	private void SetContentPosition(float x) {
		content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
		OnNormalizedPositionChange(NormalizedPosition);
	}

	#endregion Setup

    #region Utilities

    public float NormalizedPositionForPage(int i) {
        return NormalizedPositionForPageIndex(i - 1);
    }

    public float NormalizedPositionForPageIndex(int i) {
		if(NumPages <= 1) return 0;
		// Page i sits at i / (pages - 1), so with 5 pages page 2 is 0.5. A single page sits at 0.
		return i / (float)(NumPages - 1);
	}

	public int ClosestPageIndexForNormalizedPosition(float np) {
		if(NumPages == 0) return -1;
		if(NumPages == 1) return 0;
		//  Round so width is `center +/- block_size/2` instead of `center + block_size / 2`
		return Mathf.FloorToInt(np * (NumPages - 1) + 0.5f);
	}

	#endregion Utilities

	#region Pointer Handling

	public virtual void OnBeginDrag (PointerEventData eventData) {
		// Stops the tween where it is instead of jumping to its target, so the drag picks up from
		// the visible position.
		EndTween(false);
		DragInProgress = true;
	}

	public virtual void OnDrag (PointerEventData eventData) {
		// Divides by scale so the content follows the finger in local units.
		MoveContent(eventData.delta.x / transform.lossyScale.x);
		AddDragSpeed(eventData.delta.x / Time.deltaTime);
		DragInProgress = true;
	}

	public virtual void OnEndDrag (PointerEventData eventData) {
		DragInProgress = false;
		AddDragSpeed(eventData.delta.x / Time.deltaTime);
		// The averaged recent speed, not the last frame's, decides the flick, so one jittery final
		// frame does not.
		float dragSpeed = DragSpeed;
	
		// A rightward flick moves the content right, which shows the previous page.
		if(dragSpeed >= minFlickSpeed) {
			ScrollToPreviousPage(dragSpeed);
		} else if(dragSpeed <= -minFlickSpeed) {
			ScrollToNextPage(dragSpeed);
		} else {
			ScrollToClosestPage();
		}
	}

	public float DragSpeed { get { return _dragSpeeds.Average(); } }

	void AddDragSpeed(float speed) {
		// A gap of more than 2 frames means a new gesture, so older samples are dropped.
		if(Time.frameCount > _dragUpdateFrame + 2) {
			//  Previous update is greater than 2 frames away - so reset
			ResetDragSpeeds();
		} else if(_dragSpeedsIndex >= _dragSpeeds.Length) {
			//	Maintain the last 3 drag updates
			for(var i = 0; i < _dragSpeeds.Length - 1; i++) {
				_dragSpeeds[i] = _dragSpeeds[i+1];
			}
			_dragSpeedsIndex--;
		}

		_dragSpeeds[_dragSpeedsIndex] = speed;
		_dragSpeedsIndex++;
		_dragUpdateFrame = Time.frameCount;
	}

	void ResetDragSpeeds() {
		for(var i = 0; i < _dragSpeeds.Length; i++) {
			_dragSpeeds[i] = 0;
		}
		_dragSpeedsIndex = 0;
	}

	#endregion Pointer Handling

	#region Tween

	public void ScrollToClosestPage() {
		EndTween();

		// In case this object is disabled, just snap to the position
		if(!isActiveAndEnabled) {
			SnapToPage(ClosestPageIndex);
		} else {
			StartCoroutine(TweenToPage(ClosestPageIndex, snapTweenTime));
		}
	}

	public void ScrollToNextPage(float startingSpeed = 0) {
		EndTween();

		// In case this object is disabled, just snap to the position
		if(!isActiveAndEnabled) {
			SnapToPage(ClosestPageIndex + 1);
		} else {
			// Speed is at least one page per pageTweenTime, so the tween never takes longer than
			// pageTweenTime; the sign marks leftward motion.
			startingSpeed = Mathf.Max(Mathf.Abs(startingSpeed), MinTweenSpeed) * -1;

			//  maximum tween time starts at the tween time, but gets shorter as the start speed gets larger
			var tween = PageWidth / Mathf.Abs(startingSpeed);
			StartCoroutine(TweenToPage(ClosestPageIndex + 1, tween));
		}
	}

	public void ScrollToPreviousPage(float startingSpeed = 0) {
		EndTween();

		// In case this object is disabled, just snap to the position
		if(!isActiveAndEnabled) {
			SnapToPage(ClosestPageIndex - 1);
		} else {
			startingSpeed = Mathf.Max(Mathf.Abs(startingSpeed), MinTweenSpeed);

			//  maximum tween time starts at the tween time, but gets shorter as the start speed gets larger
			var tween = PageWidth / Mathf.Abs(startingSpeed);
			StartCoroutine(TweenToPage(ClosestPageIndex - 1, tween));
		}
	}

	public void SnapToCenter() {
		EndTween();
		NormalizedPosition = 0.5f;
	}

	IEnumerator TweenToPage(int pageIndex, float tweenTime) {
		MovementInProgress = true;

		// Raised with the target index before moving; a flick past the first or last page stays on it.
		pageIndex = Mathf.Clamp(pageIndex, 0, NumPages - 1);
		OnPageChange(pageIndex);
		var startTime = Time.time;
		var endTime = startTime + tweenTime;
        tweenStartPosition = NormalizedPosition;
        tweenEndPosition = NormalizedPositionForPageIndex(pageIndex);

		while(Time.time < endTime) {
			var t = (Time.time - startTime) / (endTime - startTime);


			if(easingFunction != null) {
                // The eased fraction scales the distance from the start position; e.g. halfway
                // through with EaseOutCubic, t = 0.5 gives 0.875 of the way.
                NormalizedPosition = easingFunction(t) * (tweenEndPosition - tweenStartPosition) + tweenStartPosition;
            } else {
                NormalizedPosition = Mathf.Lerp(tweenStartPosition, tweenEndPosition, t);
            }

			OnNormalizedPositionChange(NormalizedPosition);
			yield return null;
		}

		EndTween();
	}

	public void PageShiftNext() {
		PageShift(1);
	}

	public void PageShiftPrevious() {
		PageShift(-1);
	}

	public void PageShift(int numPages) {
		// Moves half a unit per page, and shifts the tween endpoints the same amount so a running
		// tween keeps its relative path.
		float shift = -(.5f) * numPages;
		NormalizedPosition += shift;
        tweenStartPosition += shift;
        tweenEndPosition += shift;
	}

	void EndTween(bool snapToFinalPosition = true) {
		if(!DragInProgress) MovementInProgress = false;

        // note - setting the normalized position while in motion is only acceptable in the case where
        // the scroll rect is not being dragged, nor is the camera animating. the following code seeks these cases out
        if (snapToFinalPosition && !Single.IsNaN(tweenEndPosition)) {
            NormalizedPosition = tweenEndPosition;
        }

        tweenEndPosition = Single.NaN;
        // Also stops Init only if invoked via coroutine; Invoke is not affected.
        StopAllCoroutines();
	}

	void SnapToPage(int pageIndex) {
		NormalizedPosition = NormalizedPositionForPageIndex(Mathf.Clamp(pageIndex, 0, NumPages - 1));
	}

	#endregion Tween
}
