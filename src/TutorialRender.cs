/*
 * Builds a dark 1280x720 overlay texture with transparent rectangular or circular holes and shows
 * it as an Image sprite on a UI parent. One static instance is created either lazily by the
 * Instance getter through Setup, or by RenderIngame under a given parent. Drawing goes in a fixed
 * order: InitTexture allocates and fills the texture, a MakeHoleBy method converts min/max boxes
 * into TutorialVertex records, and MakeHole clears their pixels, applies the texture and wraps it
 * in a new sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialRender : MonoBehaviour {
	private static TutorialRender _instance;
	public static TutorialRender Instance
	{
		get
		{
			// A missing instance, including one cleared by Remove, is rebuilt by Setup with no
			// holes drawn yet.
			if (_instance == null)
			{ // if its null, simply recreate it
				Setup();
			}
			return _instance;

		}
		set
		{
			_instance = value;
		}
	}

	[SerializeField]
	public Image _image;

	/// <summary>
	/// Holds hole bounds in texture pixels. MakeHole reads them, so a MakeHoleBy method must fill
	/// them first.
	/// </summary>
	private TutorialVertex[] vertexes;
	public Button button;

	public enum TutorialShapeType
	{
		None =0,
		sRect,
		sCircle
	}

	/// <summary>
	/// Bounds are already converted to texture coordinates, where row 0 is the bottom.
	/// </summary>
	private class TutorialVertex
	{
		public int shape_type;
		public int start_x;
		public int start_y;
		public int end_x;
		public int end_y;
		public TutorialVertex(int _start_x, int _start_y, int _end_x, int _end_y , int _shape_type = (int)TutorialShapeType.sRect )
		{
			this.shape_type = _shape_type;
			this.start_x = _start_x;
			this.start_y = _start_y;
			this.end_x = _end_x;
			this.end_y = _end_y;
		}
	}

	private Texture2D texture;

	//TextureSize
	private int width;
	private int height;

	//배경 알파값
	public byte backgroundAlpha = 220;

	/// <summary>
	/// Image multiplies its colour into the sprite, so tint alpha is forced to 1 and only the
	/// texture sets transparency. Through Setup or RenderIngame, Awake runs inside AddComponent
	/// before _image is assigned, so this step is skipped.
	/// </summary>
	void Awake(){
		if(_image != null){
			Color clr = _image.color;
			clr.a = 1f;
			_image.color = clr;

		}
	}

	public static void RenderIngame(GameObject parent, int trIndex = 1)
	{
		Vector2 tmpSize = parent.GetComponent<RectTransform>().sizeDelta / 2f;
		GameObject tutorialRender = new GameObject("TutorialRender");
		RectTransform rt = tutorialRender.AddComponent<RectTransform>();
		rt.anchorMin = new Vector2(0f, 1f);
		rt.anchorMax = new Vector2(0f, 1f);
		rt.pivot = new Vector2(0f, 1f);
		rt.sizeDelta = new Vector2(1280f, 720f);

		_instance = tutorialRender.AddComponent<TutorialRender>();
		_instance._image = _instance.gameObject.AddComponent<Image>();
		_instance.button = _instance.gameObject.AddComponent<Button>();

		_instance.backgroundAlpha = 160;
		tutorialRender.transform.SetParent(parent.transform);
		_instance.transform.localScale = Vector3.one;
		_instance.transform.localPosition = new Vector3(0f, 0f, 0f);
		// With a top-left pivot, this moves the overlay to the parent's top-left corner when the
		// parent's pivot is centred: a 1280x720 parent gives (-640, 360).
		_instance.transform.localPosition -= new Vector3(tmpSize.x, -1f * tmpSize.y, 0f);

		TRTutorial tmpTR = Tables.Instance.GetTutorialByIndex(trIndex);
		_instance.RenderCorver(tmpTR.HoleType, tmpTR.HoleMin, tmpTR.HoleMax, 200);
	}

	/// <summary>
	/// Looks for the cloned manager, then the plain name, and instantiates the prefab only if
	/// neither exists; the manager needs a RatioFixer child.
	/// </summary>
	static void Setup(){
		GameObject tutorialManager = GameObject.Find ("TutorialManager(Clone)");
		if (tutorialManager == null) {
			tutorialManager = GameObject.Find ("TutorialManager");
		}
		if(tutorialManager == null){
			tutorialManager = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/TutorialManager"));
		}
		GameObject parent;
		parent = tutorialManager.transform.Find("RatioFixer").gameObject;

		Vector2 parentSize = parent.GetComponent<RectTransform> ().sizeDelta / 2f;
		GameObject tutorialRender = new GameObject ("TutorialRender");
		RectTransform	rt = tutorialRender.AddComponent <RectTransform>();
		rt.anchorMin	= new Vector2 (0f, 1f);
		rt.anchorMax	= new Vector2 (0f, 1f);
		rt.pivot		= new Vector2 (0f, 1f);
		rt.sizeDelta	= new Vector2 (1280f, 720f);

		_instance					= tutorialRender.AddComponent<TutorialRender> ();
		_instance._image 			= _instance.gameObject.AddComponent<Image>();
		_instance.button 			= _instance.gameObject.AddComponent<Button> ();

		tutorialRender.transform.SetParent (parent.transform);
		_instance.transform.localScale = Vector3.one;
		_instance.transform.localPosition = new Vector3 (0f, 0f, 0f);
		_instance.transform.localPosition -= new Vector3 (parentSize.x, -1f * parentSize.y, 0f);
	}

	public void SetResolution(){
		RectTransform	rt = _instance.GetComponent<RectTransform> ();
		rt.anchorMin	= new Vector2 (.5f, .5f);
		rt.anchorMax	= new Vector2 (.5f, .5f);
		rt.pivot		= new Vector2 (.5f, .5f);
		_instance.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}

	/// <summary>
	/// These changes reach the GPU only when MakeHole calls Apply.
	/// </summary>
	private void InitBackground()
	{
		Color32 backgroundColor = new Color32 ((byte)0, (byte)0, (byte)0, _instance.backgroundAlpha); 
		Color32[] originalY = this.texture.GetPixels32();
		int sizeOfY = originalY.Length;

		for(int i=0; i<sizeOfY; ++i)
		{ 
			originalY[i] = backgroundColor;
		}

		this.texture.SetPixels32(originalY);
	}

	/// <summary>
	/// Expects '|'-separated type codes and one matching 'minX;minY;maxX;maxY' group for each.
	/// Codes 1 and 2 are rectangle and circle; 0 gives an all-zero record that MakeHole passes
	/// over.
	/// </summary>
	public void MakeHoleByArray(string type, string minMax){
		
		string[] types = type.Split ('|');
		int num = types.Length;
		string[] lists = minMax.Split ('|');
		vertexes = new TutorialVertex[num];

		for (int i = 0; i < num; i++) {
			int tmp_type = int.Parse(types[i]);
			string [] parse = lists[i].Split(';');
			int min_x 	= int.Parse(parse[0]);
			int min_y 	= int.Parse(parse[1]);
			int max_x 	= int.Parse(parse[2]);
			int max_y 	= int.Parse(parse[3]);

			// min_y becomes the top edge: min (100,-300) and max (300,-200) give width 200, height
			// 100 and texture bounds (100,320) to (300,420).
			int new_x = max_x - min_x;
			int new_y = max_y - min_y;
			if (tmp_type == 1) {
				vertexes [i] = new TutorialVertex (min_x, 720 + (min_y - new_y), min_x + new_x, 720 + min_y, 1);
			} else if (tmp_type == 2) {
				
				vertexes [i] = new TutorialVertex (min_x, 720 + (min_y - new_y), min_x + new_x, 720 + min_y, 2);
			} else if(tmp_type == 0) {
				vertexes [i] = new TutorialVertex (0, 0, 0, 0, 0	);
			}
		
		}
		MakeHole ();
	}

	/*
	 * type Shape Type 
	 * */
	public void MakeHoleByVector2(int[] type, Vector2[] vec2min, Vector2[] vec2max){
	
		// Same conversion as MakeHoleByArray, taken from parallel arrays that need at least as
		// many entries as type.
		int num = type.Length;
		vertexes = new TutorialVertex[num];

		for (int i = 0; i < num; i++) {
			int tmp_type	= type [i];
		

			int min_x 	= (int)vec2min[i].x;
			int min_y 	= (int)vec2min[i].y;
			int max_x 	= (int)vec2max[i].x;
			int max_y 	= (int)vec2max[i].y;
			int new_x = max_x - min_x;
			int new_y = max_y - min_y;

			if (tmp_type == (int)TutorialShapeType.sRect) {
				vertexes [i] = new TutorialVertex (min_x, 720 + (min_y - new_y), min_x + new_x, 720 + min_y, (int)TutorialShapeType.sRect);
			} else if (tmp_type == (int)TutorialShapeType.sCircle) {

				vertexes [i] = new TutorialVertex (min_x, 720 + (min_y - new_y), min_x + new_x, 720 + min_y, (int)TutorialShapeType.sCircle);
			} else if(tmp_type == (int)TutorialShapeType.None) {
				vertexes [i] = new TutorialVertex (0, 0, 0, 0, (int)TutorialShapeType.None	);
			}

		
		}
		MakeHole ();
	}

	public void MakeHole()
	{
		for (int i = 0, length =  vertexes.Length; i < length; i++) {
			TutorialVertex item = vertexes [i];
			switch (item.shape_type) {
			case (int)TutorialShapeType.sRect:
				this.drawRect (item.start_x, item.start_y, item.end_x, item.end_y, Color.clear);

				break;
			case (int)TutorialShapeType.sCircle:
				this.drawCircle (item.start_x, item.start_y, item.end_x, item.end_y, Color.clear);

				break;
			}
	
		}




		// Apply uploads the background and the holes together before the sprite is built.
		this.texture.Apply();

		float tmp_width 	= 1280;
		float tmp_height 	= 720;

		Sprite output = UnityEngine.Sprite.Create(
			this.texture,
			new Rect(0.0f, 0.0f, tmp_width, tmp_height),
			new Vector2(0f, 1f)
		);
		_image.sprite = output;
	}

	/// <summary>
	/// 빈 TR 이면 타입 이랑 위치 모두 0
	/// </summary>
	private bool isEmptyPosition(int x1,int y1,int x2,int y2){
		bool isEmpty = false;
		if (x1 == 0 && y1 == 0 && x2 == 0 && y2 == 0) {
			isEmpty = true;
		}
		return isEmpty;
	}



	/// <summary>
	/// The measured size is only logged; the texture is always 1280x720, and its width is also
	/// setColor's row stride.
	/// </summary>
	public void InitTexture(){
		Vector2 tmpVec = gameObject.GetComponent<RectTransform> ().sizeDelta;
		this.width = (int)tmpVec.x;
		this.height = (int)tmpVec.y;
		Debug.Log (this.width + "-" + this.height);
		this.width 		= 1280;
		this.height 	= 720;
		this.texture 	= new Texture2D(this.width, this.height, TextureFormat.RGBA4444, false);
		this.InitBackground();
	}

	public void RenderCorver(int[] type, Vector2[] vec2min, Vector2[] vec2max, byte alpha = 200)
	{
		_instance.backgroundAlpha = alpha;
		_instance.InitTexture();
		_instance.MakeHoleByVector2 (type, vec2min, vec2max);
	}

	// Use this for initialization
	void Start () {
		InitTexture ();
		MakeHole ();

	}

	/// <summary>
	/// Only resets the background; the shown sprite changes after MakeHole runs.
	/// </summary>
	public void ReDrawTutorial(){
		InitTexture();

	}

	// Update is called once per frame
	void Update () {
	}

	#region DrawingFunc
	private void drawRect(int cx, int cy, int dx, int dy, Color col)
	{
		Color32[] colors = this.texture.GetPixels32();
		 
		// Bounds are inclusive, so x from 100 to 300 clears 201 columns.
		for (int i = cx; i <= dx; i++)
		{
			for (int j = cy; j <= dy; j++)
			{
				
				setColor(i, j, ref colors, col);
			}
		}
		this.texture.SetPixels32(colors);
	}

	


	private void drawCircle(int startX, int startY, int endX, int endY, Color col)
	{
		// The radius comes from the width only, and each column offset x clears a half-height of
		// sqrt(r² - x²), mirrored into four quadrants. Bounds 100 to 300 give centre 200 and
		// radius 100, and at x = 60 a half-height of 80.
		int ox = (endX + startX) / 2;
		int oy = (endY + startY) / 2;
		int radius = (endX - startX) / 2;
		Color32[] colors = this.texture.GetPixels32();

		for (int x = 0; x <= radius; x++)
		{
			int y = (int)Mathf.Sqrt(radius * radius - x * x);
			for (int uv = 0; uv <= y; uv++)
			{
				int rightX = ox + x;
				int leftX = ox - x;
				int upperY = oy + uv;
				int lowerY = oy - uv;

				setColor(rightX, upperY, ref colors, col);
				setColor(leftX, upperY, ref colors, col);
				setColor(rightX, lowerY, ref colors, col);
				setColor(leftX, lowerY, ref colors, col);
			}
		}

		this.texture.SetPixels32(colors);
	}

	private void setColor(int x, int y, ref Color32[] colors, Color col)
	{
		// Pixels are row-major from the bottom row, and indices outside the array are dropped.
		int idx = y * width + x;
		if (idx < 0 || idx >= colors.Length)
			return;

		colors[idx] = (Color32)col;
	}
	#endregion

	/// <summary>
	/// The next Instance access then builds a new overlay through Setup.
	/// </summary>
	public static void Remove(){
		DestroyImmediate (_instance.gameObject);
		_instance = null;
	}

	void OnDestroy(){
		Debug.Log ("Tutorial Renderer Destroy");
		// A Texture2D created at runtime is not freed with its GameObject, so it is destroyed
		// here.
		GameObject.DestroyImmediate(this.texture);

	}
}
