/*
 * Draws a line chart inside a UI RectTransform. Callers add LineData series and mark the panel
 * dirty, and Update then runs RenderLines once: it scans the eligible points for their x and y
 * range, scales that range onto the rect, adds a grey line at y = 0 and draws each series through
 * pooled LineRenderer objects. While the pointer is over the panel, Update also draws a vertical
 * cursor at the mouse x and places pooled text labels with each series' value at that x, pushing
 * overlapping labels apart. ConvertDataToScreenPoint and the hover code share minX, minY, xInc and
 * yInc, so their results match the lines only after a render has set them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LineChartPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

	public TrainBasicGameMode gameMode;
	
	protected float minX;
	protected float maxX;
	
	protected float xInc;
	protected float yInc;
	protected int xOffset;
	protected float maxY;
	protected float minY;
	protected float yOffset;

	/// <summary>
	/// Set by AddLineData and MarkDirty and cleared at the end of RenderLines, so several additions
	/// in one frame cost a single redraw.
	/// </summary>
	protected bool dirty;

	protected RectTransform rectTransform;

	/// <summary>
	/// One series: its points in data units, the renderer that draws it and an optional hover
	/// label.
	/// </summary>
	public class LineData {
		/// <summary>
		/// Shared by every LineData in every panel and starting at 1, so ids run "1", "2", "3" in
		/// creation order unless a caller overwrites id.
		/// </summary>
		protected static int lineDataCount = 1;
		public string id;
		public List<Vector3> points = new List<Vector3>();
		public string hoverDisplayTextPrefix;
		public Text hoverDisplayText;
		protected Color _color;
		public LineRenderer lineRenderer;
		/// <summary>
		/// When false, the series is still drawn but its points are left out of the min/max scan
		/// that sets the chart scale.
		/// </summary>
		public bool ellagbleForMinMax = true;

		public LineData()
		{
			id = LineChartPanel.LineData.lineDataCount.ToString();
			LineChartPanel.LineData.lineDataCount += 1;
		}

		public Color color {
			get { 
				return _color;
			}
			// Refresh pushes the new color onto the attached renderer at once; without a renderer,
			// DrawLine applies it on the next draw.
			set {
				_color = value;
				Refresh();
			}
		}

		/// <summary>
		/// Changes only alpha and keeps the RGB channels of the stored color.
		/// </summary>
		public float color_a {
			set {
				_color.a = value;
				Refresh();
			}
		}

		public void Refresh()
		{
			if (lineRenderer == null) {return;}
			lineRenderer.material.color = _color;
			lineRenderer.startColor = _color;
			lineRenderer.endColor = _color;

		}
	}
	public LineData timeLineCurser;
	protected LineData zeroLine;

	/// <summary>
	/// Data-space x under the mouse, rounded to the nearest integer; DrawText shows labels only for
	/// points whose x equals it exactly.
	/// </summary>
	protected int calculatedX; 

	public List<LineData> lineDatas = new List<LineData> ();

	public GameObject statsTextPrefab;

	protected bool isOver;

	/// <summary>
	/// Renderer and label objects are kept in these pools and deactivated instead of destroyed, so
	/// redraws and Clear can reuse them.
	/// </summary>
	protected ObjectPoolCollection lineObjectPool = new ObjectPoolCollection();
	protected ObjectPoolCollection textObjectPool = new ObjectPoolCollection();

	void Start () {
		rectTransform = (RectTransform)transform;
		GameManager.instance.cameraManager.OnZoomChange (OnZoomChange);
	}

	// Update is called once per frame
	void Update () {
		if (dirty) {
			RenderLines();
		}

		if (isOver) {
			Vector2 localPoint;
			// Skips the hover work for this frame when the mouse cannot be mapped into the panel's
			// local space.
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform,Input.mousePosition, Camera.main, out localPoint))
				return;


			// Inverts the x mapping of ConvertDataToScreenPoint: with minX 0 and xInc 40, a local
			// x of 210 gives 5.25, which rounds to 5.
			calculatedX = (int)Mathf.Round((localPoint.x / xInc) + minX);

			// The cursor keeps the unrounded x so it follows the mouse smoothly, while the labels
			// snap to calculatedX.
			float cursorX = ((localPoint.x / xInc) + minX);



			Vector2 pointStart = new Vector2(cursorX, minY);
			Vector2 pointEnd = new Vector2(cursorX, maxY);

			// The cursor is not in lineDatas, so RenderLines neither scales by it nor redraws it;
			// it is rebuilt here on each hovered frame.
			if (timeLineCurser == null) {
				timeLineCurser = new LineData();

				timeLineCurser.id = "xCurser";
				timeLineCurser.color = new Color(0.0f,0.0f,.0f,.5f);
				
			} else {
				timeLineCurser.points.Clear();
			}
			
			timeLineCurser.points.Add (pointStart);
			timeLineCurser.points.Add (pointEnd);
			
			DrawLine (timeLineCurser);


			// Labels are processed in id order; because ids compare as strings, "10" orders before
			// "2".
			lineDatas.Sort((x, y) => {return x.id.CompareTo(y.id);});
			foreach (LineData l in lineDatas) {
				if(l.hoverDisplayTextPrefix != null){
					DrawText(l);
				}
			}



			// Sorting by label height lets the pass below push each label up from the one beneath
			// it; a series without a label counts as height 0.
			lineDatas.Sort((x, y) => {
				float x_p = 0;
				float y_p = 0;
				if(x.hoverDisplayText != null){
					x_p = x.hoverDisplayText.transform.localPosition.y;
				}
				if(y.hoverDisplayText != null){
					y_p = y.hoverDisplayText.transform.localPosition.y;
				}
				return x_p.CompareTo(y_p);
			});

			// -1 marks that no label has been placed yet. With labels at y 100, 110 and 200: 100
			// stays, 110 moves to 130, and 200 stays because 200 - 30 = 170 is above 130.
			float lastY = -1;
			foreach (LineData l in lineDatas) {
				if(l.hoverDisplayText != null){
					Vector2 tempPostition = l.hoverDisplayText.transform.localPosition;
					if(lastY.Equals(-1) || tempPostition.y - 30 > lastY){
						lastY = tempPostition.y;
					}else{
						tempPostition.y = lastY + 30;
						lastY = tempPostition.y;
						l.hoverDisplayText.transform.localPosition = tempPostition;
					}

				}
			}
		}
	}

	/// <summary>
	/// Places or updates one series' hover label at its point whose x equals calculatedX. If
	/// several points share that x the last one wins; if none does, the method returns without
	/// touching the label. A label comes from textObjectPool or is created from statsTextPrefab,
	/// and it stays attached to the series until Clear.
	/// </summary>
	public void DrawText(LineData lineData){
		Vector3 drawPoint = new Vector3();
		bool hasPoint = false;

		foreach (Vector3 point in lineData.points) {
			if(point.x.Equals((float)calculatedX)){
				drawPoint = point;
				hasPoint = true;
			}
		}
		if(!hasPoint){
			return;
		}

		Vector3 drawPoint_ = ConvertDataToScreenPoint(drawPoint);
		if (lineData.hoverDisplayText == null) {
			GameObject textObject = textObjectPool.GetInActive();
			if(textObject == null){
				textObject = GameObject.Instantiate (statsTextPrefab, drawPoint_, Quaternion.identity);
				textObject.transform.SetParent (transform, false);
				lineData.hoverDisplayText = textObject.GetComponent<Text> ();
				textObjectPool.objects.Add(textObject);
			}else{
				textObject.SetActive(true);
				lineData.hoverDisplayText = textObject.GetComponent<Text> ();
			}

		}
		// The label is positioned in panel-local space with the same scaling as the lines, and its
		// text is the prefix, a space and the raw y value.
		lineData.hoverDisplayText.transform.localPosition = drawPoint_;
		lineData.hoverDisplayText.text = lineData.hoverDisplayTextPrefix + " " + drawPoint.y.ToString ();
	}


	public void AddLineData(LineData lineData)
	{
		dirty = true;
		lineDatas.Add (lineData);
    }

	/// <summary>
	/// Called by the camera manager on zoom. Only series that already have a renderer are updated
	/// here; DrawLine sets the width for the others when they are drawn.
	/// </summary>
	protected void OnZoomChange(){
		foreach (LineData l in lineDatas) {
			if(l.lineRenderer == null){
				continue;
			}
			l.lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
			l.lineRenderer.endWidth = l.lineRenderer.startWidth;
		}
	}

	/// <summary>
	/// Unlike ClearDrawnLines, this also detaches each series' label and renderer, so the pools can
	/// hand out their deactivated objects again, and then empties the series list.
	/// </summary>
	public void Clear()
	{
		ClearDrawnLines ();
		foreach (LineData l in lineDatas) {
			if(l != null){
				l.points = null;
				if(l.hoverDisplayText != null){
					l.hoverDisplayText.gameObject.SetActive(false);
					l.hoverDisplayText = null;
				}

				if(l.lineRenderer != null){
					l.lineRenderer.gameObject.SetActive(false);
					l.lineRenderer = null;
				}
			}
		}
		lineDatas.Clear ();
    }
	
	public void ClearDrawnLines()
	{
		foreach (LineData l in lineDatas) {
			if(l.lineRenderer != null){
				l.lineRenderer.gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// Recomputes the data bounds and scale, then redraws all series; the -1 values mark bounds
	/// that are still unset. A zero width or height becomes 1 so the scale stays finite. For
	/// example, a rect 400 wide over x from 0 to 10 gives xInc 40, while a single point gives width
	/// 1 and xInc 400.
	/// </summary>
	protected void RenderLines()
	{

		ClearDrawnLines ();
		if (transform == null) {
			return;
		}

		maxX = -1;
		minX = -1;
		maxY = -1;
		minY = -1;

		// The previous zero line is still in lineDatas at this point, so from the second render on
		// its endpoints take part in the scan and y = 0 falls inside the range.
		foreach (LineData l in lineDatas) {

			if(l.ellagbleForMinMax){
				foreach(Vector3 point in l.points){
					if(minX.Equals(-1) || minX > point.x){
						minX = point.x;
					}
					if(maxX.Equals(-1) || maxX < point.x){
						maxX = point.x;
					}
					if(minY.Equals(-1) || minY > point.y){
						minY = point.y;
					}
					if(maxY.Equals(-1) || maxY < point.y){
						maxY = point.y;
					}
				}
			}
		}

		float width = maxX - minX;
		float height = maxY - minY;

		if (width.Equals (0)) {
			width = 1;
		}
		if (height.Equals (0)) {
			height = 1;
		}
		
		xInc = (rectTransform.rect.width / width);
		yInc = (rectTransform.rect.height / height);
		xOffset = 0;

		// Runs after the bounds are set, so the zero line spans minX to maxX, and before the draw
		// loop, so it is drawn with the other series.
		AddZeroLine ();
		foreach (LineData l in lineDatas) {
			DrawLine (l);
		}

		dirty = false;
	}


	/// <summary>
	/// Changes only the renderer's colors and not the series' stored color, so the next DrawLine of
	/// that series restores its full color.
	/// </summary>
	protected void DropLineAlpha(LineRenderer lineRenderer, float alpha){
		Color c = lineRenderer.material.color;
		c.a = alpha;
		lineRenderer.material.color = c;
		
		lineRenderer.startColor = c;
		lineRenderer.endColor = c;
	}



	/// <summary>
	/// Replaces any previous zero line in lineDatas with a new one. AddLineData marks the panel
	/// dirty again, but RenderLines clears the flag right after.
	/// </summary>
	protected void AddZeroLine(){
		Vector2 pointStart = new Vector2(minX, 0);
		Vector2 pointEnd =  new Vector2(maxX, 0);
		
		LineChartPanel.LineData l = new LineChartPanel.LineData ();
		

		l.points = new List<Vector3>{
			pointStart,
			pointEnd
		}; 
		
		l.color = CTColor.Grey1;
		
		lineDatas.Remove (zeroLine);
		zeroLine = l;
		AddLineData (l);
	}

	/// <summary>
	/// Uses the series' own renderer when it has one, otherwise an inactive pooled one, otherwise a
	/// new object with a LineRenderer in the "UI" sorting layer. Each point is scaled and set in
	/// the object's local space, and the series color is applied to the material and to both ends.
	/// </summary>
	protected LineRenderer DrawLine(LineData lineData)
	{
		GameObject objectHolder = null;

		if (lineData.lineRenderer == null) {
			objectHolder = lineObjectPool.GetInActive();
			if(objectHolder == null){
				objectHolder = new GameObject ("StatLine");
				objectHolder.transform.SetParent (transform, false);
				lineData.lineRenderer = objectHolder.AddComponent<LineRenderer> ();
				lineData.lineRenderer.sortingOrder = 100;
				lineData.lineRenderer.sortingLayerName = "UI";
				lineData.lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
				lineObjectPool.objects.Add(objectHolder);
			}else{
				objectHolder.SetActive(true);
				lineData.lineRenderer = objectHolder.GetComponent<LineRenderer> ();
			}

		}else{
			lineData.lineRenderer.gameObject.SetActive(true);
			objectHolder = lineData.lineRenderer.gameObject;
		}



		lineData.lineRenderer.positionCount = lineData.points.Count;
		lineData.lineRenderer.useWorldSpace = false;
		lineData.lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
		lineData.lineRenderer.endWidth = lineData.lineRenderer.startWidth;
		
		
		for (int i = 0; i < lineData.points.Count; i++) {
			Vector3 pos = ConvertDataToScreenPoint(lineData.points[i]);

			lineData.lineRenderer.SetPosition (i, pos);
		}

		lineData.lineRenderer.material.color = lineData.color;
		lineData.lineRenderer.startColor = lineData.color;
		lineData.lineRenderer.endColor = lineData.color;
		
		return lineData.lineRenderer;
	}

	/// <summary>
	/// Maps a data point into panel-local units, measured from the bottom-left of the data range
	/// and with z dropped: x 5 with minX 0 and xInc 40 gives 200.
	/// </summary>
	public Vector3 ConvertDataToScreenPoint(Vector3 vector3){
		return new Vector2 (xInc * (vector3.x - minX), yInc * (vector3.y - minY));
	}

	public void MarkDirty()
	{
		dirty = true;
    }

	#region IPointerHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		isOver = true;
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		isOver = false;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
	}
	#endregion
}
