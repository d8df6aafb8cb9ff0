/*
 * Keeps a persistent web view bridge that runs every frame: while the web view is visible it reads
 * all queued messages from WebMediator and turns each path into an action such as closing the
 * view, loading a scene, sending a game packet or starting an Android purchase. Static fields
 * share the page's open state and the time it opened with DeactivateWebView and with other
 * classes. A loading circle is shown for as long as the view is visible and is closed again once
 * it hides. Purchase messages are only acted on once the page has been open for at least half a
 * second.
 */
using UnityEngine;
using System;

public class CWebPollMsgProcess : MonoBehaviour
{
    /// <summary>
    /// Set to true whenever a close message arrives; nothing in this class reads it back.
    /// </summary>
    public static bool isClickCloseBtn;
    /// <summary>
    /// When true on a visible frame, it is reset to false and isWebVisible is cleared instead of
    /// the loading circle being shown.
    /// </summary>
    public static bool isSendPayment = false;
    /// <summary>
    /// Becomes true on the first visible frame and goes back to false on a close message or
    /// DeactivateWebView.
    /// </summary>
    public static bool isWebOpenFinish;
    /// <summary>
    /// Holds the realtime the page opened or the last purchase message was accepted; 0 means reset.
    /// </summary>
    public static float sFinshTime;
    /// <summary>
    /// Records that this component showed the loading circle, so it knows to close it once the view
    /// hides.
    /// </summary>
    private bool isWebVisible;

    /// <summary>
    /// Starts at 1 and goes up on each /close_shop_package, so the package shop page reopens only
    /// while it is still 1.
    /// </summary>
    public int i = 1;

    // Use this for initialization
    void Start()
    {
        // Keeps this object alive across scene loads, so polling carries on after the scene
        // changes that the messages start.
        DontDestroyOnLoad(this);
    }
	
    // Update is called once per frame
    void Update()
    {
        if (WebMediator.instance == null) // fix broken gameobject bugs
            return;
        if (WebMediator.IsVisible())
        {
            // The page shows once it has loaded; a buy counts from then on.
            if (!isWebOpenFinish)
            {
                isWebOpenFinish = true;
                // Timestamps the page opening so the 0.5 second guard on purchase messages counts
                // from here.
                sFinshTime = Time.realtimeSinceStartup;
            }
            ProcessMessage();
            if (isSendPayment)
            {
                isSendPayment = false;
                isWebVisible = false;
            }
            else
            {
                if (CLoadingCircle.Instance != null)
                    if (!CLoadingCircle.Instance.IsShowCircle())
                    {
                        CLoadingCircle.Instance.ShowLoadingCircle();
                        isWebVisible = true;
                    }
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // While GetOrderKey returns anything other than "0", Escape does nothing, and the
                // rest of Update is skipped for that frame.
                if(!InAppManager.Instance.GetOrderKey().Equals("0"))
                    return;
                DeactivateWebView();
                CLoadingCircle.Instance.CloseLoadingCircle();

                isWebVisible = false;
            }
        }
        else
        {
            if (!WebMediator.IsVisible())
                if (isWebVisible)
                {
                    if (CLoadingCircle.Instance != null)
                        if (CLoadingCircle.Instance.IsShowCircle())
                        {
                            CLoadingCircle.Instance.CloseLoadingCircle();
                        }
                    isWebVisible = false;
                }
        }
    }

    private void ProcessMessage()
    {
        // Drains every queued message in one frame; break and return leave any remaining messages
        // for later frames.
        while (true)
        {
            var msg = WebMediator.PollMessage();
            if (msg == null)
                break;

            Debug.Log("--------- Processmessage = " + msg.path);
            if (msg.path == "/ending_close")
            {
                Debug.Log("----------------- ending_close");
                // Exits straight away, so no later message in the queue is read.
                CUtil.ApplicationExit();
                return;
            }
            else if (msg.path == "/close" || msg.path == "/ending_continue")
            {
                Debug.Log("----------------- ending_continue");
                DeactivateWebView();

                #region 네트워크 대기창 초기화
                if (CLoadingCircle.Instance != null)
                    if (CLoadingCircle.Instance.IsShowCircle())
                    {
                        CLoadingCircle.Instance.CloseLoadingCircle();
                    }
                sFinshTime = 0;
                isWebOpenFinish = false;
                #endregion

                isClickCloseBtn = true;

                // For example, with packageAllBuy "Y", the first /close opens the package shop;
                // after /close_shop_package makes i 2, later closes only hide the view.
                if (CGlobalvariable.packageAllBuy == "Y" && i == 1)
                {
                    string openUrl = string.Format("http://game-server.example/game/2.2/webview/shop_package.php?userid={0}", CUserData.Instance.userId);
                    WebMediator.LoadUrl((openUrl));
                    WebMediator.SetMargin(0, 0, 0, 0);
                    WebMediator.Show();
                }
            }
            else if (msg.path == "/close_shop_package")
            {
                #region 네트워크 대기창 초기화
                if (CLoadingCircle.Instance != null)
                    if (CLoadingCircle.Instance.IsShowCircle())
                    {
                        CLoadingCircle.Instance.CloseLoadingCircle();
                    }
                sFinshTime = 0;
                isWebOpenFinish = false;
                #endregion

                isClickCloseBtn = true;

                i++;
            }
            else if (msg.path == "/url")
            {
                if (msg.args.ContainsKey("urlDetail"))
                {
                    Application.OpenURL((string)msg.args["urlDetail"]);
                }
            }
            else if (msg.path == "/gacha")
            {
                StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
            }
            else if (msg.path == "/inchant")
            {
                StartCoroutine(CUtil.AsyncLoadLevel("CardInchantScene"));
            }
            else if (msg.path == "/mix")
            {
                StartCoroutine(CUtil.AsyncLoadLevel("CardMixScene"));
            }
            else if (msg.path == "/dungeon")
            {
                DeactivateWebView();
                CSendPacket.Instance.AddPacketDatas("action", "dungeonlist");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_LIST, true);
            }
            else if (msg.path == "/pvp")
            {
                CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
                // Level 16 or higher gives league 1; level 15 or lower gives league 2.
                CColosseum.pvpleague = CUserData.Instance.userLv > 15 ? 1 : 2;
                CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
            }
            else if (msg.path == "/cardinven")
            {
                StartCoroutine(CUtil.AsyncLoadLevel("CardInventory"));
            }
            else if (msg.path == "/event")
            {
                // A repeat /event while the flag is set ends this frame's draining, without
                // loading the scene a second time.
                if (CGlobalvariable.isEventScene)
                    break;

                CGlobalvariable.isEventScene = true; //이벤트 씬 중복 호출 방지
                // Saves the current scene name before it loads, since the load replaces it.
                CGlobalvariable.prevSceneName = Application.loadedLevelName;
                StartCoroutine(CUtil.AsyncLoadLevel("EventScene"));
            }
            else if (msg.path == "/event2")
            {
                if (CGlobalvariable.isEventScene2)
                    break;

                CGlobalvariable.isEventScene2 = true; //이벤트 씬 중복 호출 방지
                CGlobalvariable.prevSceneName = Application.loadedLevelName;
                StartCoroutine(CUtil.AsyncLoadLevel("EventScene2"));
            }
            else if (msg.path == "/dailyreward")
            {
                if (msg.args.ContainsKey("mailbox"))
                {
                    // uint.Parse throws on text that is not an unsigned number, such as "-1" or an
                    // empty string.
                    CGlobalvariable.totalMailItem = uint.Parse((string)msg.args["mailbox"]);

                    // The menu button is only enabled when the menu scene is the one loaded.
                    if (OtherMenuMng.instance != null && Application.loadedLevelName.Equals("MenuScene"))
                    {
                        OtherMenuMng.instance.EnabledButton();
                    }
                }
            }
            else if (msg.path == "/shop")
            {
                // For example, if the page opened at 10.0 s, a /shop at 10.3 s gives 0.3 < 0.5 and
                // is not acted on; one at 10.6 s goes ahead and resets the timer, so the next one
                // must wait another half second.
                if (!isWebOpenFinish || sFinshTime == 0 || Time.realtimeSinceStartup - sFinshTime < 0.5f)
                    return;
                sFinshTime = Time.realtimeSinceStartup;

                // "0" stays as the value for any key the message lacks.
                string pid = "0";
                string orderkey = "0";
                String custom = string.Empty;
                if (msg.args.ContainsKey("pid"))
                {
                    pid = (string)msg.args["pid"];
                }
                if (msg.args.ContainsKey("orderkey"))
                {
                    orderkey = (string)msg.args["orderkey"];
                }

                Debug.Log("----- pid : " + pid);
                Debug.Log("----- orderkey : " + orderkey);

                // Calls purchaseLogin on the current Android activity with the product id, order
                // key and an empty custom string; this only works on the Android player.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("purchaseLogin", new object[] { pid, orderkey, custom });
                    }
                }
            }
            else if (msg.path == "/shop_package")
            {
                if (!isWebOpenFinish || sFinshTime == 0 || Time.realtimeSinceStartup - sFinshTime < 0.5f)
                    return;
                sFinshTime = Time.realtimeSinceStartup;

                // When IsRootingPhone reports true, the app exits before any purchase call is
                // made.
                if (InAppManager.Instance.IsRootingPhone())
                {
                    CUtil.ApplicationExit();
                    return;
                }

                string pid = "0";
                string orderkey = "0";
                string packageCode = "0";
                if (msg.args.ContainsKey("pid"))
                {
                    pid = (string)msg.args["pid"];
                }
                if (msg.args.ContainsKey("orderkey"))
                {
                    orderkey = (string)msg.args["orderkey"];
                }
                if (msg.args.ContainsKey("packagecode"))
                {
                    packageCode = (string)msg.args["packagecode"];
                    Debug.Log("------ packageCode: " + packageCode);
                }

                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        // Passes the package code as the third argument, where the /shop path
                        // passes an empty string.
                        jo.Call("purchaseLoginPackage", new object[] { pid, orderkey, packageCode });
                    }
                }
            }
        }
    }

    public static void DeactivateWebView()
    {
        // Resetting these means the next visible frame restarts the open timestamp and the
        // purchase guard.
        sFinshTime = 0;
        isWebOpenFinish = false;
        // Loads a blank page before hiding, so the old page does not show when the view is opened
        // again.
        WebMediator.LoadUrl("about:blank");
        WebMediator.Hide();
    }
}
