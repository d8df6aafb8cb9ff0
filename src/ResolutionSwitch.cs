/*
 * Fits a 640x960 base layout to the device and shares the results through static fields. Awake
 * builds a DisplayDetail, whose constructor fits the base aspect ratio inside the current screen
 * as a centred rect, and stores the starting screen size in BeforePos. Start widens or heightens
 * the 640x960 base to the device's pixel aspect, applies that resolution and the main camera's
 * orthographic size, and keeps it in width and height. After each level load that height is
 * written to the scene's UIRoot.
 */
using UnityEngine;

public class ResolutionSwitch : MonoBehaviour
{
	public static int width=0;
	public static int height;
	public static Vector2 BeforePos;
	public static DisplayDetail Detail;
	
	public class DisplayDetail
		{
		#region " 상수 선언 "
		public enum e_ScreenAngle
			{
			Width,
			Height
			}
		#endregion
		
		#region " 변수 선언 "
		private Rect _DispRect = new Rect(0f, 0f, 0f, 0f);
		#endregion
		
		#region " 생성자 "
		public DisplayDetail()
			{
			bool a_iPhone5 = DebugManager.isIPhone5;
			
			float a_BaseWidth = (a_iPhone5 == true) ? ProjectData.m_ScreenWidth_I5 : ProjectData.m_ScreenWidth;
			float a_BaseHeight = (a_iPhone5 == true) ? ProjectData.m_ScreenHeight_I5 : ProjectData.m_ScreenHeight;
			
			float a_Base = a_BaseWidth / a_BaseHeight;
			
			float a_Width = Screen.width;
			float a_Height = Screen.height;
			
			float a_Screen = a_Width / a_Height;
			
			float a_Scale_Width = a_Width;
			float a_Scale_Height = a_Height;
			
			// Example: base 640/960 = 0.667 and screen 1080x1920 = 0.5625; the base is wider, so
			// the height shrinks to 1080 / 0.667 = 1620 and the rect is centred at x = 0, y =
			// (1920 - 1620) / 2 = 150.
			if(a_Base < a_Screen)
				{
				a_Scale_Width = a_Height * a_Base;
				}
			else if(a_Base > a_Screen)
				{
				a_Scale_Height = a_Width / a_Base;
				}
			
			_DispRect = new Rect((a_Width - a_Scale_Width) / 2f, (a_Height - a_Scale_Height) / 2f, a_Scale_Width, a_Scale_Height);
			}
		#endregion
		
		#region " 변수 접근 기능 "
		public Vector2 m_GetScreenMask
			{
			get
				{
				return new Vector2(_DispRect.x, _DispRect.y);
				}
			}
		
		public Vector2 m_GetOverView
			{
			get
				{
				// Difference between the size stored in BeforePos at Awake and the 640x960 base; a
				// 1080x1920 screen gives (440, 960).
				return new Vector2(ResolutionSwitch.BeforePos.x - ProjectData.m_ScreenWidth, ResolutionSwitch.BeforePos.y - ProjectData.m_ScreenHeight);
				}
			}
		
		public Vector2 m_GetScreenView
			{
			get
				{
				return new Vector2(ProjectData.m_ScreenWidth - m_GetOverView.x - (m_GetScreenMask.x * 2f), ProjectData.m_ScreenHeight - m_GetOverView.y - (m_GetScreenMask.y * 2f));
				}
			}
		#endregion
		
		#region " 변수에 대한 가공된 접근 기능 "
		public float m_GetScreenPixel(float _MarginValue, e_ScreenAngle _ScreenAngle)
			{
			// Ratio of the Awake-time size to the current Screen size on each axis; an unchanged
			// screen gives 1, so the margin comes back as passed in, and a value outside the two
			// enum members falls through to 0.
			Vector2 a_OverView = new Vector2((float)ResolutionSwitch.BeforePos.x / (float)Screen.width, (float)ResolutionSwitch.BeforePos.y / (float)Screen.height);
			
			switch(_ScreenAngle)
				{
				case e_ScreenAngle.Width:
					return _MarginValue * a_OverView.x;
				case e_ScreenAngle.Height:
					return _MarginValue * a_OverView.y;
				}
			
			return 0f;
			}
		#endregion
		}
	
	#region " Instance Function "
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		
		// Detail is built before BeforePos is set; its constructor reads only Screen, while
		// m_GetOverView and m_GetScreenPixel read BeforePos later.
		Detail = new DisplayDetail();
		
		BeforePos = new Vector2(Screen.width, Screen.height);
	}
	
	void Start()
		{
		Screen.sleepTimeout = 0;
		
		int nW = DisplayMetricsAndroid.WidthPixels;
		int nH = DisplayMetricsAndroid.HeightPixels;
		
		// 기본 기준을 iphone4로 했다.
		float screenCalX = ProjectData.m_ScreenWidth; //640f;
		float screenCalY = ProjectData.m_ScreenHeight; //960f;
		
		
		// 화면 비율을 구한다.
		float scaleDefault = screenCalX / screenCalY;
		float scale1 = (float)nW / (float)nH;
		
		int ScreenH = (int)screenCalY;
		int ScreenW = (int)screenCalX;
		
		// Example: a 1080x1920 device gives scale1 0.5625, below 0.667, so width stays 640 and
		// height becomes (int)(640 / 0.5625) = 1137; a 1536x2048 device gives 0.75, keeping height
		// 960 and making width (int)(960 * 0.75) = 720.
		if( scale1 > scaleDefault )
			{
			ScreenH = (int)screenCalY;
			ScreenW = (int)( ((float)screenCalY) * scale1 );
			}
		else if( scale1 < scaleDefault )
			{
			ScreenW = (int)screenCalX;
			ScreenH = (int)( ((float)screenCalX) / scale1 );
			}
		else
			{
			ScreenH = (int)screenCalY;
			ScreenW = (int)screenCalX;
			}

		//카메라 사이즈 설정
		Screen.SetResolution(ScreenW, ScreenH, false);
		Camera _Camera = Camera.mainCamera;
		// Integer division, so an odd height such as 1137 gives an orthographic size of 568.
		_Camera.orthographicSize = ScreenH / 2;
		
		width = ScreenW;
		height = ScreenH;
		}
	
	void OnLevelWasLoaded(int level)
		{
		UIRoot a_Setup = (UIRoot)GameObject.FindObjectOfType(typeof(UIRoot));
		
		if(a_Setup != null)
			{
			// Uses the height computed in Start, so the UIRoot in each loaded scene gets the same
			// manual height.
			a_Setup.manualHeight = ResolutionSwitch.height;
			}
		}
	#endregion
	}
