using UnityEngine;
using System.Collections;

public class CProvisionProcess : MonoBehaviour
{
	/// <summary>
	/// 약관 URL
	/// </summary>
	public static string[] PROVISION_URL = { "", "" };

	/// 악수하기 버튼
	public UIImageButton imageButton;

	/// 정식 약관동의 여부
	public bool isAgreement;

	/// 팝업 표시 여부
	public bool isVisible;

	/// 약관 텍스트
	public UITextList[] textList = new UITextList[2];

	/// 이미지
	public UISprite[] uiSprite = new UISprite[2];

	/// 이미지 체크용 이벤트
	public UIEventListener[] uiEventListener = new UIEventListener[2];

	/// 웹서버 데이터 수신 대기시간
	private readonly float SERVER_WAIT_TIME = 5.0f;

	/// 나타나는 커튼의 위치
	private readonly Vector3 ORIGIN_VEC = new Vector3(0f, 0f, -100f);

	/// 약관체크 
	private bool[] isProvision = new bool[ 2 ];

	/// 싱글톤 인스턴스
	public static CProvisionProcess instance;

	/// 네트워크 체크
	private bool isOnline;

	/// 서버 데이터 손실 체크
	private bool isLosingPacket;

	/// 패킷을 모두 보냈는지 체크
	private bool isEndSendPacket;

	/// 재 네트워크 체크
	private bool isReNetworkCheck;

	/// 재 패킷 보내기
	private bool isReSendPacket;

	/// 서버 데이터에 문제가 있는지 체크
	private bool isServerDataErr;

	/// 한번만 액션 체크
	private bool onceCheck;

	/**
	* 초기화
	*/
	void Start()
	{
		instance = this;

		for( int i = 0; i < uiEventListener.Length; i++ )
		{
			uiEventListener[ i ].onClick = OnClick;
		}

		this.gameObject.SetActiveRecursively( false );
	}

	/**
	* 약관동의 팝업
	*/
	public void ProvisionShow()
	{
		this.gameObject.SetActiveRecursively( true );
		this.GetComponent<TweenScale>().Play( true );
		this.transform.localPosition = ORIGIN_VEC;

		for( int i = 0; i < isProvision.Length; i++ )
		{
			isProvision[ i ] = false;
		}

		for( int i = 0; i < uiSprite.Length; i++ )
		{
			uiSprite[ i ].enabled = false;
		}

		imageButton.GetComponent<TweenAlpha>().enabled = false;

		imageButton.GetComponent<TweenAlpha>().onFinished = OnFinished;

		isVisible = true;

		imageButton.gameObject.SetActiveRecursively( false );

		StartCoroutine( SendProvision( PROVISION_URL, textList ) );
	}

	/**
	* 매 프레임 마다 동작
	*/
	void FixedUpdate()
	{
		AgreementProvision();

		/// 패킷을 모두 보냈을때 오류체크
		if( isEndSendPacket == false )
		{
			return;
		}

		if( isReNetworkCheck == true )
		{
			isReNetworkCheck = false;
			isReSendPacket = true;

			if( isLosingPacket == false )
			{
				CImagePopup.ShowPopup( "network_not_online", CImagePopup.POPUP_TYPE.CONFIRM );
			} else 
			{
				isServerDataErr = true;
				CImagePopup.ShowPopup( "server_decrypt_fail", CImagePopup.POPUP_TYPE.CONFIRM );
			}

			CImagePopup.instance.ChangeOverPosition();
		} else 
		{
			if( isReSendPacket == true && CImagePopup.isConfirmPress == true )
			{
				/// 정보가 손실됬다면
				if( isServerDataErr == true )
				{
					isServerDataErr = false;
					isReSendPacket = false;
					CUtil.ApplicationExit();
				} else 
				{
					isEndSendPacket = false;
					isReSendPacket = false;
					
					StartCoroutine( SendProvision( PROVISION_URL, textList ) );
				}
			}
		}
	}

	/**
	* 약관을 서버로부터 받아옵니다.
	* @async
	*/
	IEnumerator SendProvision( string[] url, UITextList[] textList)
	{
		for( int i = 0; i < url.Length; i++ )
		{
			// 서버 정보 얻어오기
			using (WWW www = new WWW(url[i]) )
			{
				float sTime = Time.realtimeSinceStartup;

				while(Time.realtimeSinceStartup - sTime < SERVER_WAIT_TIME)
				{
					if(www.isDone)
					{
						break;
					}
					
					yield return null;
				}
				
				if(www.error != null || (Time.realtimeSinceStartup - sTime) >= SERVER_WAIT_TIME)
				{				
#if UNITY_EDITOR
					CLogger.ConsoleOut( www.error );
#endif					
					isOnline = false;
				} else {
					isOnline = true;
				}				

				if( isOnline == true && !string.IsNullOrEmpty(www.text))
				{
					isLosingPacket = false;

					//서버 텍스트 받을때 유실되는 경우가 많으니 재처리합니다.
					string recv = string.Empty;
					
					try
					{
						recv = www.text;
					} catch( System.Exception e ) 
					{
						CLogger.ConsoleOut( e.ToString() );
						isLosingPacket = true;
					}

					/// 데이터가 완벽하게 수신되었다면 약관 텍스트에 추가한다.
					if( isLosingPacket == false )
					{
						textList[ i ].Add( recv );
					} else 
					{
						isReNetworkCheck = true;
					}
				} else 
				{
					isReNetworkCheck = true;
				}
			}
		}

		isEndSendPacket = true;
	}

	/**
	* 마우스 체크
	* @param go 버튼 구분
	* @description go 파라미터는 다음과 같습니다.
	, 	go.name.Split('_')[ 0 ] = Button, go.name.Split('_')[ 1 ]= Index
	*/
	void OnClick( GameObject go )
	{
		int index = System.Convert.ToInt32( go.name.Split('_')[ 1 ] );

		if( isProvision[ index ] == false )
		{
			isProvision[ index ] = true;
			uiSprite[ index ].enabled = true;
			onceCheck = true;
		} else 
		{
			isProvision[ index ] = false;
			uiSprite[ index ].enabled = false;
			onceCheck = true;
		}
	}

	/**
	* 약관에 동의했는지 체크
	*/
	void AgreementProvision()
	{
		/// 패킷을 모두 보냈을때 오류체크
		if( isEndSendPacket == false || onceCheck == false )
		{
			return;
		}

		/// 약관 모두에게 체크
		if( isProvision[ 0 ] == true && isProvision[ 1 ] == true )
		{
			imageButton.gameObject.SetActiveRecursively( true );
			imageButton.GetComponent<TweenAlpha>().enabled = true;
			imageButton.GetComponent<TweenAlpha>().Play( true );
			onceCheck = false;
		} else 
		{
			imageButton.GetComponent<TweenAlpha>().Play( false );
			onceCheck = false;
		}
	}

	/**
	* 팝업이 비활성화 되었을때
	* @param tween 트윈 참조 값
	*/
	void OnFinished( UITweener tween )
	{
		if( tween.GetComponent<TweenAlpha>().alpha == 0f )
		{
			imageButton.gameObject.SetActiveRecursively( false );
			imageButton.GetComponent<TweenAlpha>().enabled = false;
		}
	}

	/**
	* 약관 동의
	*/
	void OnClickAgreement()
	{
		if( isProvision[ 0 ] == false || isProvision[ 1 ] == false )
		{
			return;
		}
		
		this.GetComponent<TweenScale>().Play( false );
		this.GetComponent<TweenScale>().onFinished = OnFinishedAgreement;
	}

	/**
	* 약관 취소
	*/
	void OnClickClose()
	{
		this.GetComponent<TweenScale>().Play( false );
		this.GetComponent<TweenScale>().onFinished = OnFinishedCancel;
	}

	/**
	* 닫기 버튼으로 종료
	* @param tween
	*/
	void OnFinishedCancel( UITweener tween )
	{
		for( int i = 0; i < textList.Length; i++ )
		{
			textList[ i ].Clear();
		}
		
		if( tween.transform.localScale == Vector3.one * 0.5f )
		{
			isVisible = false;
			imageButton.GetComponent<TweenAlpha>().Reset();
			this.gameObject.SetActiveRecursively( false );
		}
	}

	/**
	* 정식계약으로 종료
	* @param tween
	*/
	void OnFinishedAgreement( UITweener tween )
	{
		for( int i = 0; i < textList.Length; i++ )
		{
			textList[ i ].Clear();
		}

		if( tween.transform.localScale == Vector3.one * 0.5f )
		{
			isAgreement = true;
			isVisible = false;
			imageButton.GetComponent<TweenAlpha>().Reset();
			this.gameObject.SetActiveRecursively( false );
		}
	}
}
