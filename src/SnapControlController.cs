/*
 * Drives the flight-control screen. On enable it reads the current Wi-Fi name to pick a hardware
 * type, then builds the matching device singleton, protocol controller and video view, connects,
 * and wires the UI buttons to that controller. protocolController is the shared state that the
 * button listeners, Update and the show/hide logic all go through, and the protocol listeners do
 * nothing while it is null. Focus regain reruns detection and Connect, while a network change
 * reruns detection and also SwitchHardware. The "hide_control" PlayerPrefs key keeps whether the
 * control overlay is hidden, and hiding it starts a five-second timer that fades the top bar and
 * border.
 */
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SnapControlController : MonoBehaviour
{
    /// <summary>
    /// Backing field for remoteDevice; it stays null until that property is first read and finds an
    /// instance.
    /// </summary>
    private JLRemoteDevice _remoteDevice;
    public RectTransform imgsRect;
    private NativeHelper nativeHelper;

    /// <summary>
    /// Copied into whichever protocol controller SwitchHardware builds.
    /// </summary>
    public string controlScene = "Control";
    public CanvasGroup controlWrapper;
	public GameObject wifiWarnnigDialog;
    private bool wifiDialogShown = false;
    public Button showHideButton;
    public Sprite showSprite;
    public Sprite hideSprite;
	public CanvasGroup topBarGroup;
	public CanvasGroup borderGroup;
	/// <summary>
	/// Handle of the pending ScheduleHideViews run, kept so OnTouchedMain can cancel the fade when
	/// the user touches the screen before the five seconds pass.
	/// </summary>
	public Coroutine hideCoroutine;
	
	/// <summary>
	/// isDefaultVGA goes to both controller types; HEAD and END are copied only into the JieLi
	/// controller.
	/// </summary>
	public bool isDefaultVGA = true;
	public byte HEAD = 0x66;
	public byte END = 0x99;
	public string realtekWifiName;
	
	/// <summary>
	/// Parent that each instantiated video view is attached to and stretched over.
	/// </summary>
	public Transform background;
	/// <summary>
	/// Prefabs instantiated by SwitchHardware: for each hardware type, a device singleton, a
	/// protocol controller and a video view.
	/// </summary>
	public GameObject jieLiDeviceObj;
	public GameObject jieLiProtocolObj;
	public GameObject jieLiRTViewObj;
	
	public GameObject realtekDeviceObj;
	public GameObject realtekprotocolObj;
	public GameObject realtekRTViewObj;
    
	public Joystick leftJoystick;
	public Joystick rightJoystick;
	
	public Button previewButton;
	public Button photoButton;
	public Button recordButton;
	public Text usedTimeText;
	public GameObject recodingGroup;
	public Text fpsText;

	public Button takeOffButton; 
	public Button landButton;
	public Button turnOutButton;
    public Button stopButton;

	public Text delayText;

    public string MediaScene = "MediaBrowser";  
		
    public Button staticHeightButton;
    public Button gravityButton;
    public Button speedButton;
    public Button moreButton;
    public GameObject moreMenuGroup;
    
    public Button revButton;
    public Button vrButton;
    public Button noHeadButton;
    public Button gyroscopeButton;
    public Button simulatorButton;
    public Button sizeModeButton;
    public Button voiceButton;
    public Button drawingButton; /// 绘图模式

    public Text speechText;

	
	public Button returnButton;
	
	public Seekbar AILSeekbar; //引擎
	public Seekbar ELESeekbar;

	public Seekbar RUDDSeekbar;
	
	public GameObject gasJoystickGroup;
	public GameObject dirJoystickGroup;

	public UILineRenderer uiLineRenderer;
	public Image littleDrone;
    
    public Text unityFPSText;

    /// <summary>
    /// Frame count and the timeSinceLevelLoad at which the current one-second window began; Update
    /// turns them into the debug FPS readout.
    /// </summary>
    public int frames = 0;
    public float times= 0;
    
	/// <summary>
	/// Fetches the JieLi device singleton on first use and reuses it after that. If GetInstance
	/// returns null, the field stays null and the lookup is retried on the next read.
	/// SwitchHardware instantiates that singleton, so it has to run before Connect uses this
	/// property for JieLi.
	/// </summary>
	private JLRemoteDevice remoteDevice {
		get {
			if (_remoteDevice == null) {
				_remoteDevice = JLRemoteDevice.GetInstance ();
			}
			return _remoteDevice;
		}
	}

    public CustomDataClient dataClient;

    private ProtocolController protocolController;

    public Text consoleText;

	/// <summary>
	/// Hides both FPS readouts unless App.showDebugView is set; Update also counts frames only in
	/// that mode.
	/// </summary>
	void Awake ()
	{
			if (!App.showDebugView)
			{
				unityFPSText.gameObject.SetActive(false);
				fpsText.gameObject.SetActive(false);
			}
	}

    /// <summary>
    /// Cycles through lineNumSps and shortens the line renderer as the index grows. For example,
    /// with four sprites the index goes 0, 1, 2, 3, 0 and MaxLength becomes floor(20/(i+1)) = 20,
    /// 10, 6, 5.
    /// </summary>
    public void OnLineNumButtouTouch()
    {
        linNumIndex = (linNumIndex + 1) % lineNumSps.Length;
        lineNumButton.GetComponent<Image>().sprite = lineNumSps[linNumIndex];
        uiLineRenderer.MaxLength = (int)Math.Floor(20f / (linNumIndex + 1));
    }

	void Start ()
	{
			// Keeps the screen from sleeping while this scene is running.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Umeng.GA.StartLevel("控制界面");
	}

    public NotificationCenter.Observer observer;
    /// <summary>
    /// isShowMore sets the starting state of the more menu, and isDefaultHide forces the overlay
    /// hidden on each enable. isOpen1080, isDefaultLowSpeed and isStaticHeight are copied into the
    /// JieLi controller.
    /// </summary>
    public bool isShowMore = false;
    public bool isDefaultHide = false;
    public bool isDefaultLowSpeed = false;
    public bool isOpen1080 = false;
    public bool isStaticHeight = false;
    private bool isIphoneX = false;
    public Seekbar CloudSeekbar;
    public GameObject CenterGroup;
    public Button CloduButton;

    /// <summary>
    /// Sprite tables indexed in Update: powerSps takes indices 0 to 4, and wifiPowerSps is indexed
    /// by the scaled signal value.
    /// </summary>
    public Sprite[] lineNumSps;
    public Sprite[] powerSps;
    public Sprite[] wifiPowerSps;
    public int linNumIndex;
    public Button lineNumButton;
    public Image powerImg;
    public Image wifiPowerImg;
    public Text powerText;
    public Text wifiPowerText;



	void OnEnable ()
	{
            Debug.Log("iphonex111" + imgsRect.rect.size.x + "s" + imgsRect.rect.size.y);
            // Appends each "Message" notification's payload, cast to string, as a new line in the
            // on-screen console; OnDisable removes this observer.
            NotificationCenter.Instance.AddObserver("Message", (eventName, data) => {
                consoleText.text = consoleText.text + (string)data + "\n";
            });

            // NativeHelper on the same object supplies the SSID and the network-change event; it
            // must be fetched before DetectHardware, which calls it.
            nativeHelper = GetComponent<NativeHelper>();
            nativeHelper.onNetWorkStateChanged.AddListener(OnNetworkStateChanged);

            // Order matters here. Detection sets App.hardware, SwitchHardware then creates the
            // device singleton and controller for it, and only after that can Connect reach the
            // singleton.
            HideWifiWarnningDialog();
			HardwardType type = DetectHardware();
			SwitchHardware(type);
			Connect(type);

            //控制view可见状态
            if (isDefaultHide) 
            {
                // Overwrites the saved choice, so with isDefaultHide the overlay starts hidden on
                // every enable whatever the user last picked.
                PlayerPrefs.SetInt("hide_control", 1);
            }
            int hide_control = PlayerPrefs.GetInt("hide_control");
            Debug.Log("hide = " + hide_control);
            // Hidden state: the overlay is transparent and inactive, and the top bar and border
            // fade five seconds later through ScheduleHideViews.
            if (hide_control == 1)
            {
                controlWrapper.alpha = 0;
                controlWrapper.gameObject.SetActive(false);
                showHideButton.GetComponentInChildren<Text>().text = "Off";
                hideCoroutine = StartCoroutine(ScheduleHideViews());
            }
            else
            {
                controlWrapper.alpha = 1;
                controlWrapper.gameObject.SetActive(true);
                showHideButton.GetComponentInChildren<Text>().text = "On";
            }

            //更多状态
            moreMenuGroup.SetActive(isShowMore);
		
            //更多菜单
            photoButton.onClick.AddListener(()=>
            {
                if (protocolController != null)
                {
                    
                    // type is the value captured when this listener was added in OnEnable, not the
                    // current App.hardware. For Realtek, the overlay and top bar are blanked just
                    // as the photo command goes out, and TakePhotoSuc restores them 0.05 s later.
                    if (type == HardwardType.Realtek)
                    {
                        controlWrapper.alpha = 0;
                        topBarGroup.alpha = 0;
                        Invoke("TakePhotoSuc", 0.05f);
                    }
                    protocolController.OnPhotoClick(photoButton);
                    
                }
            });
            // This and the listeners below forward their button to the matching controller method,
            // most of them passing the button itself, and do nothing while no controller exists.
            previewButton.onClick.AddListener(() =>
            {
                if (protocolController != null)
                {
                    protocolController.OnPreviewClick(previewButton);
                }
            });
            recordButton.onClick.AddListener(() =>
            {
                if (protocolController != null)
                {
                    protocolController.OnRecordClick(recordButton);
                }
            });
            takeOffButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.TakeOff();
                }
            });

            landButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.Land();
                }
            });

			turnOutButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.TurnOut();
                }
            });
			
            stopButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.Stop();
                }
            });
            
            staticHeightButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnStaticHeightClick(staticHeightButton);
                }
            });
            
            gravityButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnGravityClick(gravityButton);
                }
            });
            
            // Toggles the more menu and shows ELESeekbar only while the menu is closed, so the two
            // are never active together.
            moreButton.onClick.AddListener(() => {
                if (moreMenuGroup.activeSelf)
                {
                    moreMenuGroup.SetActive(false);
                    ELESeekbar.gameObject.SetActive(true);
                }
                else
                {
                    moreMenuGroup.SetActive(true);
                    ELESeekbar.gameObject.SetActive(false);
                    
                }
            });
            
            revButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnRevButtonClick(revButton);
                }
            });
            
            vrButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnVRButtonClick(vrButton);
                }
            });
            
            noHeadButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnNoHeadButtonClick(noHeadButton);
                }
			});

			gyroscopeButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnGyroscopeButtonClick(gyroscopeButton);
                }
            });
            
            speedButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnSpeedButtonClick(speedButton);
                }
            });
            
            sizeModeButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnSizeModeButtonClick(sizeModeButton);
                }
            });
            drawingButton.onClick.AddListener(() => { 
                if (protocolController != null)
                {
                    protocolController.OnDrawingModeButtonClick(drawingButton);
                }
            });
            
            voiceButton.onClick.AddListener(() => {
                if (protocolController != null)
                {
                    protocolController.OnVoiceButtonClick(voiceButton);
                }
            });

            // returnButton is optional; its listener is added only when one is assigned.
            if (returnButton)
            {
                returnButton.onClick.AddListener(() =>
                {
                    if (protocolController != null)
                    {
                        protocolController.OnReturnBackButtonClick(returnButton);
                    }
                });
            }
            
	}
	 
	void OnDisable ()
	{
        // Undoes the OnEnable subscriptions: the "Message" observer and every listener on the
        // network-change event.
        NotificationCenter.Instance.RemoveObserver("Message");
		GetComponent<NativeHelper>().onNetWorkStateChanged.RemoveAllListeners ();
	}

	void OnApplicationFocus (bool focus)
	{
		// On regaining focus the SSID is read again so App.hardware matches the current network.
		// Connect then runs without SwitchHardware, so the controller built earlier stays in
		// place.
		Debug.Log ("OnApplicationFocus " + focus);
		if (focus) {
			DetectHardware();
			if (App.hardware != HardwardType.None)
			{
				Connect(App.hardware);
			}
		}
	}


	void Update ()
	{
            // Counts frames and publishes the count once at least a second of level time has
            // passed. For example, 58 frames in 1.01 s shows "Unity FPS: 58" and restarts the
            // window.
            if (App.showDebugView)
            {
                frames++;
                if(Time.timeSinceLevelLoad - times >= 1)
                {
                    unityFPSText.text = "Unity FPS: " + frames;
                    frames = 0;
                    times = Time.timeSinceLevelLoad;
                }
            
            }

            // Battery and signal readouts are driven only for Snap_SYSAREN_Controller, the
            // controller type SwitchHardware builds for JieLi.
            if (protocolController is Snap_SYSAREN_Controller)
            {
                Snap_SYSAREN_Controller controller = protocolController as Snap_SYSAREN_Controller;
                powerText.text = "电量：" + controller.power;
                wifiPowerText.text = "WiFi：" + controller.wifiPower;
                //电量加载数据
                int powerIndex = 4;
                if (controller.power > 75 && controller.power <= 100)
                {
                    powerIndex = 4;
                }
                else if (controller.power > 50 && controller.power <= 75)
                {
                    powerIndex = 3;
                }
                else if (controller.power > 25 && controller.power <= 50)
                {
                    powerIndex = 2;
                }
                else if (controller.power > 0 && controller.power <= 25)
                {
                    powerIndex = 1;
                }
                else
                {
                    powerIndex = 0;
                }
                powerImg.sprite = powerSps[powerIndex];
                ///wifi 大小

                int wifiPowerIndex = (int)Math.Floor(controller.wifiPower / 50f * 4);
                // wifiPowerIndex scales a 0 to 50 signal onto 0 to 4 and floors it. For example,
                // wifiPower 30 gives floor(30 / 50 * 4) = floor(2.4) = 2, and 50 gives 4.
                wifiPowerImg.sprite = wifiPowerSps[wifiPowerIndex]; 
            }
    }
  
        /// <summary>
        /// Sets fixed sprites: the fourth power level and the second signal level.
        /// </summary>
        private void showPower()
        {
            powerImg.sprite = powerSps[3];
            wifiPowerImg.sprite = wifiPowerSps[1];
        }

		private bool isJLWifi(string wifiName)
		{
            return App.isJLWifi(wifiName);
		}

		/// <summary>
		/// Classifies the current SSID and stores the result in App.hardware. It also records the
		/// SSID in App.currentWifiName and, for a recognised network, in App.preWifiName. An
		/// unrecognised SSID falls back to JieLi rather than None.
		/// </summary>
		private HardwardType DetectHardware ()
		{
			App.currentWifiName = nativeHelper.GetWifiSSID ();
			string currentWifiName = nativeHelper.GetWifiSSID ();
			Debug.Log ("wifi name: " + currentWifiName);
            if (isJLWifi(currentWifiName))
            {
                Debug.Log("杰理的wifi");
                App.hardware = HardwardType.JieLi;
                App.preWifiName = nativeHelper.GetWifiSSID();
            }
            else if (App.isRealtekWifi(currentWifiName))
            {
                Debug.Log("Realtek的wifi");
                App.hardware = HardwardType.Realtek;
                App.preWifiName = nativeHelper.GetWifiSSID();
			}
			else
			{
				Debug.Log("未知wifi ");
				// The connected flag is cleared only when JieLi was already the active type, so
				// the next Connect call creates a new client; reading remoteDevice here fetches
				// the singleton if it is not yet cached.
				if (App.hardware == HardwardType.JieLi) {
					remoteDevice.isConnected = false;
				}
				App.hardware = HardwardType.JieLi;
			}
			return App.hardware;
		}

		/// <summary>
		/// Destroys the other chipset's device singleton before making sure this one exists. The
		/// protocol controller and video view are built once per chipset; later calls just rewire
		/// the shared UI references below.
		/// </summary>
		private void SwitchHardware (HardwardType type)
		{
			// A controller built for the other chipset goes, so the one for this chipset is built below.
			if (this.protocolController != null && (this.protocolController is Realtek_SYSAREN_Controller) != (type == HardwardType.Realtek)) {
				// The field is nulled at once because Unity finishes Destroy only at the end of
				// the frame, and the null checks below must treat the controller as gone.
				Destroy (this.protocolController.gameObject);
				this.protocolController = null;
			}
			if (type == HardwardType.JieLi)
			{
				// Only one device singleton is kept: the other type's instance is destroyed, and
				// this type's is created if it is missing.
				if (RealtekRemoteDevice.GetInstance () != null) {
					RealtekRemoteDevice.GetInstance ().Destroy ();
				}
				if (JLRemoteDevice.GetInstance () == null) {
					GameObject.Instantiate (jieLiDeviceObj);
				}

				// The controller and video view are built only when none exists, so repeated calls
				// with the same type keep the existing ones.
				if (this.protocolController == null) {
					GameObject protocol = GameObject.Instantiate (jieLiProtocolObj);

					var controller = protocol.GetComponent<Snap_SYSAREN_Controller>();
					controller.leftJoystick = leftJoystick;
					controller.rightJoystick = rightJoystick;
					controller.recodingGroup = this.recodingGroup;
					controller.controlScene = this.controlScene;
					controller.isDefaultVGA = isDefaultVGA;


                    // An SSID accepted by App.isJL1080Wifi turns isOpen1080 on; nothing here turns
                    // it back off. The flag goes to both the controller and JLBridge.Open1080.
                    if(App.isJL1080Wifi(nativeHelper.GetWifiSSID()))
                    {
                        isOpen1080 = true;
                    }
					controller.isOpen1080 = this.isOpen1080;
					JLBridge.Open1080(isOpen1080);
        
					controller.HEAD = this.HEAD;
					controller.END = this.END;
					controller.isDefaultLowSpeed = isDefaultLowSpeed;
                    controller.isStaticHeight = isStaticHeight;


                    controller.CloudSeekbar = CloudSeekbar;
					controller.CLoudButton = CloduButton;
					this.protocolController = controller;
		
					// The video view is parented under background with zero offsets so it fills
					// that parent; when isIphoneX is set, it is stretched vertically by 1.33125.
					GameObject rtPlayObject = GameObject.Instantiate(jieLiRTViewObj);
					rtPlayObject.transform.SetParent(background);	
					
					var rtPlayRect = rtPlayObject.GetComponent<RectTransform>();
					rtPlayRect.offsetMin = new Vector2(0,0);
					rtPlayRect.offsetMax = new Vector2(0,0);
					rtPlayRect.localScale = new Vector3(1,1,1);
                    Debug.Log("iphonex111 scale");
					if(isIphoneX)
					{
						rtPlayRect.localScale = new Vector3(1,1.33125f,1);
					}	
					controller.rtPlayControl = rtPlayObject.GetComponent<JLRTPlayControl>();
					controller.rtPlayControl.fpsText = this.fpsText;
					
					//当前时间,视频延时隐藏
					usedTimeText.gameObject.SetActive(false);
					delayText.gameObject.SetActive(false);

					//杰理控制状态
					int hide_control = PlayerPrefs.GetInt("hide_control");
					// The controller starts paused when the overlay was saved as hidden, matching
					// what OnHideControlButtonClick does for this controller type.
					if (hide_control == 1)
					{
						controller.pause = true;
					}
					else
					{
						controller.pause = false;
					}
				}
			}
			else if (type == HardwardType.Realtek)
			{
				if (JLRemoteDevice.GetInstance () != null) {
					JLRemoteDevice.GetInstance ().Destroy ();
				}
				if (RealtekRemoteDevice.GetInstance () == null) {
					GameObject.Instantiate (realtekDeviceObj);
				}
				
				if (this.protocolController == null) {
					// The Realtek controller gets usedTimeText, and its video view gets delayText;
					// only the JieLi branch hides those two texts.
					GameObject protocol = GameObject.Instantiate (realtekprotocolObj);
					
					var controller = protocol.GetComponent<Realtek_SYSAREN_Controller>();
					controller.leftJoystick = leftJoystick;
					controller.rightJoystick = rightJoystick;
					controller.recodingGroup = this.recodingGroup;
					controller.controlScene = this.controlScene;
					controller.isDefaultVGA = isDefaultVGA;
					controller.usedTimeText = usedTimeText;
					this.protocolController = controller;
		
					GameObject rtPlayObject = GameObject.Instantiate(realtekRTViewObj);
					rtPlayObject.transform.SetParent(background);	
					
					var rtPlayRect = rtPlayObject.GetComponent<RectTransform>();
					rtPlayRect.offsetMin = new Vector2(0,0);
					rtPlayRect.offsetMax = new Vector2(0,0);
					rtPlayRect.localScale = new Vector3(1,1,1);
					controller.rtPlayControl = rtPlayObject.GetComponent<RealtekRTPlayControl>();
					controller.rtPlayControl.fpsText = this.fpsText;
					controller.rtPlayControl.delayText = this.delayText;
				}
			}
    
			// Both controller types receive these through fields on the shared ProtocolController
			// type, so one block serves either hardware.
			if (this.protocolController != null) {
				this.protocolController.recordButton = recordButton;
				this.protocolController.showHideButton = showHideButton;
				this.protocolController.landButton = landButton;
				this.protocolController.takeOffButton = takeOffButton;
				this.protocolController.turnOutButton = turnOutButton;
				this.protocolController.stopButton = stopButton;
                
				this.protocolController.revButton = revButton;
				this.protocolController.vrButton = vrButton;
				this.protocolController.noHeadButton = noHeadButton;
				this.protocolController.gyroscopeButton = gyroscopeButton;
                this.protocolController.speedButton = speedButton;
                this.protocolController.gravityButton = gravityButton;
                this.protocolController.staticHeightButton = staticHeightButton;
                
				this.protocolController.sizeModeButton = sizeModeButton;
                this.protocolController.voiceButton = voiceButton;
                this.protocolController.drawingButton = drawingButton;
                this.protocolController.speechText = speechText;
		        this.protocolController.AILSeekbar = AILSeekbar;
		        this.protocolController.ELESeekbar = ELESeekbar;
		        this.protocolController.RUDDSeekbar = RUDDSeekbar;
		        this.protocolController.gasJoystickGroup = gasJoystickGroup;
		        this.protocolController.dirJoystickGroup = dirJoystickGroup;
		        this.protocolController.uiLineRenderer = uiLineRenderer;
		        this.protocolController.littleDrone = littleDrone;
		        //传递数据
		        this.protocolController.dataClient = dataClient;
		        this.protocolController.returnButton = returnButton;
            }
		}
    
		/// <summary>
		/// For JieLi, a client is created only when the device is not connected, and an open Wi-Fi
		/// warning is then closed. For Realtek, the warning is closed and the device singleton is
		/// asked to set its time; the callback logs either the error string or the reply.
		/// </summary>
		private void Connect (HardwardType type)
		{
			if (type == HardwardType.JieLi) {
					if (!remoteDevice.isConnected) {
						remoteDevice.CreateClient ();
                        if (wifiDialogShown)
                        {
                            HideWifiWarnningDialog();
                        }
					}
			
			}else if (type == HardwardType.Realtek) {
				if (wifiDialogShown)
				{
					HideWifiWarnningDialog();
				}
					// SetTime is skipped when no Realtek device singleton exists.
					if(RealtekRemoteDevice.GetInstance() != null)
					{
						//跟设备同步时间
						RealtekRemoteDevice.GetInstance().SetTime((string error,string msg)=>
						{
							if (!string.IsNullOrEmpty(error))
							{
								Debug.LogError(error);
							}
							else
							{
								Debug.Log("设置时间:" + msg);
							}
						});
					}
			}
		}

		/// <summary>
		/// wifiDialogShown mirrors the dialog's state, and Connect reads it to decide whether to
		/// hide the dialog.
		/// </summary>
		public void ShowWifiWarnningDialog ()
		{
			wifiWarnnigDialog.SetActive(true);
			wifiDialogShown = true;
		}

		public void HideWifiWarnningDialog ()
		{
			wifiWarnnigDialog.SetActive(false);
			wifiDialogShown = false;
		}
		
		      
        /// <summary>
        /// Waits 15 s after the network change before reconnecting; OnNetworkStateChanged has switched
        /// protocolController to the Realtek controller first.
        /// </summary>
        public IEnumerator ReConnectRealteck()
        {
            Realtek_SYSAREN_Controller controller = protocolController as Realtek_SYSAREN_Controller;
            // The toast appears at once, before the wait.
            controller.ShowToast("链接上WiFi！");
            
            yield return new WaitForSeconds(15f);
            controller.ReConnectRealteck();
        }

		/// <summary>
		/// Re-detects hardware on each network change. JieLi rebuilds if needed and connects
		/// immediately, while Realtek rebuilds and then reconnects through the ReConnectRealteck
		/// coroutine instead of Connect.
		/// </summary>
		public void OnNetworkStateChanged()
		{
			string wifiName = GetComponent<NativeHelper>().GetWifiSSID();
			Debug.Log("当前SSID " + wifiName);
            HardwardType type = DetectHardware();
            // HardwardType.None is treated as "nothing to do".
            if (App.hardware == HardwardType.None)
            {
            }
            else if (type == HardwardType.JieLi)
            {
                SwitchHardware(type);
                Connect(type);
            }
            else if (type == HardwardType.Realtek)
			{
                SwitchHardware(type);
                StartCoroutine(ReConnectRealteck());
			}
		}
        
        
        public void OpenMediaBrowserScene()
        {
              LoadManager.Instance.LoadSceneSync(MediaScene);
        }
        
        public void OnBack()
        {
            LoadManager.Instance.Back();
        }
        
        public void OpenSimulatorScene()
        {
            LoadManager.Instance.LoadScene("Simulator");
        }
        
        /// <summary>
        /// Picks the settings scene from App.hardware: Realtek gets its own scene, and any other
        /// value opens "Settings".
        /// </summary>
        public void OpenSetting()
        {        
            if (App.hardware == HardwardType.JieLi)
            {
				Application.LoadLevel ("Settings");
            }
            else if(App.hardware == HardwardType.Realtek)
            {
            	Application.LoadLevel ("RealtekSettings");
            }
            else
            {
                Application.LoadLevel ("Settings");
            }
        }
        
        /// <summary>
        /// Flips the saved "hide_control" flag and applies it. Showing makes the overlay visible
        /// and unpauses the controller. Hiding deactivates the overlay, schedules the top-bar fade
        /// and pauses a Snap_SYSAREN_Controller. The new state is then passed to
        /// OnControlWrapperHide.
        /// </summary>
        public void OnHideControlButtonClick()
        {
            int hide_control = PlayerPrefs.GetInt("hide_control");
            if (hide_control == 1)
            {
                PlayerPrefs.SetInt("hide_control", 0);
                controlWrapper.alpha = 1;
                controlWrapper.gameObject.SetActive(true);
                showHideButton.GetComponentInChildren<Text>().text = "On";
                
                if (protocolController is Snap_SYSAREN_Controller)
                {
                    protocolController.pause = false;
                }
                else if (protocolController is Realtek_SYSAREN_Controller)
                {
                	protocolController.pause = false;
                }
                
                
            }
            else
            {
                PlayerPrefs.SetInt("hide_control", 1);
                controlWrapper.gameObject.SetActive(false);
				hideCoroutine = StartCoroutine(ScheduleHideViews());
                showHideButton.GetComponentInChildren<Text>().text = "Off";
                if (protocolController is Snap_SYSAREN_Controller)
                {
                    protocolController.pause = true;
                }
                else if (protocolController is Realtek_SYSAREN_Controller)
                {
                	protocolController.pause = false;
                }
            }
            
            if (protocolController != null)
            {
                protocolController.OnControlWrapperHide(PlayerPrefs.GetInt("hide_control") == 1);
            }
        }

		/// <summary>
		/// Fades the top bar and border and disables the top-bar buttons, but only while the
		/// control overlay is inactive; while the overlay is active it does nothing.
		/// </summary>
		public void HideViews ()
		{
            if (!controlWrapper.gameObject.activeSelf) {
                topBarGroup.alpha = 0;
                borderGroup.alpha = 0;
                var buttons = topBarGroup.GetComponentsInChildren<Button> ();
                foreach (Button btn in buttons) {
                    btn.interactable = false;
                }
            }

            
		}

		/// <summary>
		/// The reverse of HideViews under the same condition, except that showHideButton stays
		/// disabled while the controller reports vrMode.
		/// </summary>
		public void ShowViews ()
		{
            if (!controlWrapper.gameObject.activeSelf) {
                topBarGroup.alpha = 1;
                borderGroup.alpha = 1;
                var buttons = topBarGroup.GetComponentsInChildren<Button> ();
                foreach (Button btn in buttons) {
                    if (btn == showHideButton && protocolController != null && protocolController.vrMode) {
                        btn.interactable = false;
                    } else {
                        btn.interactable = true;
                    }
                }
            }

            
			
		}

		/// <summary>
		/// Started when the overlay is hidden. After five seconds it calls HideViews, which does
		/// nothing if the overlay has been shown again in the meantime.
		/// </summary>
		public IEnumerator ScheduleHideViews ()
		{
			yield return new WaitForSeconds (5);
			HideViews ();
		}
    
    /// <summary>
    /// Called by name through Invoke from the photo listener, 0.05 s after it blanks these groups;
    /// renaming this method breaks that string call.
    /// </summary>
    public void TakePhotoSuc()
    {
        controlWrapper.alpha = 1;
        topBarGroup.alpha = 1;
    }

		/// <summary>
		/// Cancels a pending auto-hide and toggles the bars, using topBarGroup.alpha as the current
		/// state. Because ShowViews and HideViews do nothing while the overlay is active, a touch
		/// in that state only cancels the timer.
		/// </summary>
		public void OnTouchedMain ()
		{
			if (hideCoroutine != null)
				StopCoroutine (hideCoroutine);

			if (topBarGroup.alpha == 0) {
				ShowViews ();
			} else {
				HideViews ();
			}
		}
    
		/// <summary>
		/// Swaps CenterGroup and CloudSeekbar so that exactly one of them is active after each
		/// touch.
		/// </summary>
		public void OnCloudButtonTouch ()
		{
           if (CenterGroup.gameObject.activeSelf)
           {
               CenterGroup.gameObject.SetActive(false);
               CloudSeekbar.gameObject.SetActive(true);
           }
           else
           {
                CenterGroup.gameObject.SetActive(true);
                CloudSeekbar.gameObject.SetActive(false);
               
           }
		}
}
