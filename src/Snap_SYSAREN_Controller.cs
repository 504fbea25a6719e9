/*
 * Turns on-screen joystick input into a stream of control bytes for a remote device, and handles
 * photo, recording, video-preview and voice-command features around it. Each frame, Update maps
 * the two joysticks into AIL, ELE, THR and RUDD channel values and FLAG bits on the shared
 * protocol singleton. The joystick positions can also come from the accelerometer, a voice command
 * or a drawn path. FixedUpdate sends the protocol bytes as spaced hex text through dataClient
 * every `duration` seconds. Start wires the device, stream, socket, seekbar and voice events and
 * restores the modes from the shared uiState. Button overrides toggle those modes, and short
 * coroutines raise one-shot flag bits and clear them later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JLGame;
using System;
using System.Collections.Generic;
using UnityEngine.Events;


/// <summary>
/// Overrides the ProtocolController button hooks. Most mode state lives in uiState, which Start
/// reads back and OnDisable saves.
/// </summary>
public class Snap_SYSAREN_Controller : ProtocolController {

    /// <summary>
    /// PlayerPrefs key read in Start for the starting speed index. When the key is absent, the
    /// default is 2, the fastest entry of speedValues.
    /// </summary>
    public static string PREF_SPEED_INDEX = "jl_pref_speed_index";

    /// <summary>
    /// Seconds between outgoing packets. FixedUpdate adds fixedDeltaTime to `cost` and sends once
    /// the total reaches this value. For example, with a 0.02 s fixed step, one packet goes out
    /// every second step.
    /// </summary>
    public float duration = 0.04f;
    /// <summary>
    /// Trim multiplier for AIL and ELE: each seekbar step moves the channel by this many units, so
    /// a trim of 3 adds 12. RUDD uses a fixed multiplier of 2 instead.
    /// </summary>
    public int perParameters = 4;
    /// <summary>
    /// Copied into the protocol in Start, before any packet is built from it.
    /// </summary>
    public byte HEAD = 0x66;
    public byte END = 0x99;
    public JLRemoteDevice remoteDevice;
    public JLRTPlayControl rtPlayControl;
    public Joystick leftJoystick;
    public Joystick rightJoystick;
    public GameObject toastPrefab;

    public Vector2 leftJoystickPostion;
    public Vector3 rightJoystickPostion;
    public string controlScene;
    public bool isDefaultVGA;
    public bool isDefaultLowSpeed;
    public bool isOpen1080;
    public bool isStaticHeight;

    /// <summary>
    /// Overwritten from bytes 2 and 8 of matching status packets received by dataClient.
    /// </summary>
    public int power = 100;
    public int wifiPower = 50;

    public Seekbar CloudSeekbar;
    public Button CLoudButton;

    /// <summary>
    /// Indexed by speedIndex. Each entry is the fraction of the 128-wide half range that AIL and
    /// ELE may use around 128. Index 0 gives 128*0.3 → 38, a range of 90..166; index 2 gives 0..256
    /// before clamping. rotateValues plays the same role for RUDD: index 0 gives 25, a range of
    /// 103..153. All three arrays, and speedSps, need an entry for every index.
    /// </summary>
    public float[] speedValues = new float[] { 0.3f, 0.6f, 1f };
    public float[] rotateValues = new float[] { 0.2f, 0.3f, 0.5f };
    /// <summary>
    /// Length of the right-stick vector in drawing mode. Each path step is normalized and then
    /// scaled by this value.
    /// </summary>
    public float drawModeDirectionScale = 0.4f;
    /// <summary>
    /// Ensures the device-taken dialog, and its quit listener, are added only once, even if the
    /// message repeats.
    /// </summary>
    private bool dialogShown;

    public Sprite[] speedSps;

    public GameObject recodingGroup;
    /// <summary>
    /// Cleared five seconds after DelayConnectDevice starts.
    /// </summary>
    public bool isDisConnecting;
    /// <summary>
    /// While true, Update computes RUDD but leaves protocol.RUDD unchanged. StartRotate holds it
    /// true for 0.4 s.
    /// </summary>
    private bool beginRotate;
    private bool readyRotate;

    /// <summary>
    /// Stored in uiState. The setter also swaps the speed button sprite, so every value must be a
    /// valid index into speedSps as well as into speedValues and rotateValues, which Update reads
    /// each frame. uiState must be assigned before the first set.
    /// </summary>
    public int speedIndex
    {
        get
        {
            return uiState.speedIndex;
        }
        set
        {
            uiState.speedIndex = value;
            speedButton.GetComponent<Image>().sprite = speedSps[speedIndex];
        }
    }

    /// <summary>
    /// Reads PlayerPrefs on every access. When it is 1, the mode setters leave the joysticks'
    /// bounce and input untouched.
    /// </summary>
    private bool isControlHide { get { return PlayerPrefs.GetInt("hide_control") == 1; } }

    /// <summary>
    /// Assigned from FYDUIState.Instance in Start. Every mode property below reads and writes it,
    /// so none may be used before that assignment.
    /// </summary>
    private FYDUIState uiState;

    /// <summary>
    /// Update copies this into the NO_HEAD bit every frame. FixedUpdate plays the turn sound once
    /// per second while it is true.
    /// </summary>
    private bool noHeadMode
    {
        get
        {
            return uiState.noHeadMode;
        }
        set
        {
            uiState.noHeadMode = value;
            if (noHeadMode)
            {
                noHeadButton.GetComponent<Image>().sprite = openNoHeadSprite;
            }
            else
            {
                noHeadButton.GetComponent<Image>().sprite = closeNoHeadSprite;
            }
        }
    }

    /// <summary>
    /// Set true by the gyroscope button, and set back to false by AddFlag when the CORRECTION pulse
    /// ends.
    /// </summary>
    private bool EnableGyroscope
    {
        get
        {
            return uiState.enableGyroscope;
        }
        set
        {
            uiState.enableGyroscope = value;
            if (uiState.enableGyroscope)
            {
                gyroscopeButton.GetComponent<Image>().sprite = openGyroscopeSprite;
            }
            else
            {
                gyroscopeButton.GetComponent<Image>().sprite = closeGyroscopeSprite;
            }
        }
    }

    /// <summary>
    /// Update copies this into the RETURN_BACK bit every frame. The value is stored even when
    /// returnButton is null; only the sprite swap is skipped.
    /// </summary>
    private bool oneKeyReturn
    {
        get
        {
            return uiState.oneKeyReturn;
        }
        set
        {
            uiState.oneKeyReturn = value;
            if (returnButton == null)
            {
                return;
            }
            if (uiState.oneKeyReturn)
            {
                returnButton.GetComponent<Image>().sprite = openOneKeyReturnSprite;
            }
            else
            {
                returnButton.GetComponent<Image>().sprite = closeOneKeyReturnSprite;
            }
        }
    }

    /// <summary>
    /// The take-off, land and stop buttons are visible only in this mode, and those actions raise
    /// their flags only while it is on. When on, the left stick springs back vertically and is
    /// centered, so THR rests at 128. When off, the stick has no spring and sits at (0,-1), giving
    /// THR 0, and any running voice recognition is toggled off. Update runs at the end so the
    /// protocol reflects the new stick position before the next packet.
    /// </summary>
    public bool StaticHeightMode
    {
        get
        {
            return uiState.staticHeightMode;
        }
        set
        {
            uiState.staticHeightMode = value;
            landButton.gameObject.SetActive(uiState.staticHeightMode);
            takeOffButton.gameObject.SetActive(uiState.staticHeightMode);
            stopButton.gameObject.SetActive(uiState.staticHeightMode);
            if (uiState.staticHeightMode)
            {
                staticHeightButton.GetComponent<Image>().sprite = openStaticHeightSprite;
                if (!isControlHide)
                {
                    leftJoystick.bounceVertical = true;
                    leftJoystick.InputVector = new Vector2(0, 0);
                }
            }
            else
            {
                staticHeightButton.GetComponent<Image>().sprite = closeStaticHeightSprite;
                if (!isControlHide)
                {
                    leftJoystick.bounceVertical = false;
                    leftJoystick.InputVector = new Vector2(0, -1);
                }
                // pocketSphinx is still null during the first set in Start, because
                // SetupPocketSphinx runs at the end of Start, so this step is skipped then.
                if (pocketSphinx != null && pocketSphinx.isRecognizing)
                {
                    this.OnVoiceButtonClick(voiceButton);
                }
            }
            Update();
        }
    }

    /// <summary>
    /// When on, the right stick stops accepting touches and Update overwrites it with accelerometer
    /// x and y every frame. Turning the mode off re-centers the stick. Like StaticHeightMode, it
    /// ends with Update so the protocol reflects the change at once.
    /// </summary>
    public bool GravityMode
    {
        get
        {
            return uiState.gravityMode;
        }
        set
        {
            uiState.gravityMode = value;
            if (GravityMode)
            {
                gravityButton.GetComponent<Image>().sprite = openGravitySprite;
                if (!isControlHide)
                {
                    rightJoystick.touchable = false;
                }
            }
            else
            {
                gravityButton.GetComponent<Image>().sprite = closeGravitySprite;
                if (!isControlHide)
                {
                    rightJoystick.touchable = true;
                    rightJoystick.InputVector = new Vector2(0, 0);
                }
            }
            Update();
        }
    }

    /// <summary>
    /// Joystick background sprites. Start picks the r pair in right-hand mode and the n pair
    /// otherwise.
    /// </summary>
    public Sprite nLeftSp, nRightSp, rLeftSp, rRightSp;
    /// <summary>
    /// Shared singleton: Update writes its channel and FLAG fields, and FixedUpdate sends its data
    /// or offData bytes.
    /// </summary>
    private SYSAREN_Protocol protocol;

    /// <summary>
    /// Registration order matters: the event listeners are added before uiState is read. The mode
    /// setters then run with their stored values, which refreshes sprites and joysticks. Voice
    /// setup comes last, so the mode setters see a null pocketSphinx.
    /// </summary>
    void Start()
    {
        Umeng.GA.StartLevel("VGA模式");

        remoteDevice = JLRemoteDevice.GetInstance();
        protocol = SYSAREN_Protocol.Instance;
        protocol.HEAD = HEAD;
        protocol.END = END;
        Debug.Log("persistentDataPath " + Application.persistentDataPath);
        System.DateTime now = System.DateTime.Now;
        Debug.Log(now.ToString("yyyy-MM-dd hh:mm:ss"));
        remoteDevice.onTakePhoto.AddListener(() =>
        {
            GameObject toast = Instantiate(toastPrefab);
            Toast t = toast.GetComponent<Toast>();
            toast.GetComponentInChildren<UnityEngine.UI.Text>().text = I18n.Instance.s("SnapPhotoSuc");
            t.Show(1);
            Toast.ShowToast(I18n.Instance.s("SnapPhotoSuc"), 1);
        });
        recodingGroup.SetActive(false);
        // Covers a device that is already connected when the scene starts; the onConnect listener
        // opens the socket on later connections.
        if (remoteDevice.isConnected)
        {
            dataClient.InitSocket();
        }
        // Each connection queries the SD card state, reopens the data socket and resets
        // preRecvNum.
        remoteDevice.onConnect.AddListener(() =>
        {
            remoteDevice.GetSDCardState(delegate
            {
            });
            dataClient.InitSocket();
            preRecvNum = 0;
        });

        remoteDevice.onError.AddListener((error) =>
        {
            Debug.Log("Jie Li client onError: " + error);
        });

        // Shows a toast for each SD card state. If another user holds the device, it shows a
        // dialog whose buttons all quit the application.
        remoteDevice.onReceive.AddListener((msg) =>
        {
            if (msg.name.Equals(JLCommon.CMD_SDCARD_STATE))
            {
                if (msg.args[0].Equals(JLCommon.ARGS_SDCARD_ONLINE))
                {
                    ShowToast(I18n.Instance.s("SDCardOnline"));
                }
                else if (msg.args[0].Equals(JLCommon.ARGS_SDCARD_OFFLINE))
                {
                    ShowToast(I18n.Instance.s("SDCardOffline"));
                }
                else
                {
                    ShowToast(I18n.Instance.s("SDCardError"));
                    if (recording)
                    {
                    }
                }
            }
            else if (msg.name.Equals(JLCommon.CMD_APP_REQUEST_CONNECTION) && msg.args[0].Equals(JLCommon.ARGS_DEVICE_HAS_TAKEN) && !dialogShown)
            {
                dialogShown = true;
                GetComponent<NativeHelper>().onClickIndex.AddListener((int index) =>
                {
                    Application.Quit();
                });
                GetComponent<NativeHelper>().ShowDialog(string.Empty, "设备被其他人占用", "退出", null);
            }
        });
        // A failed verification quits the application. FixedUpdate also sends control data only
        // after JLRemoteDevice.isVerified is true.
        remoteDevice.onVerifyDevcie.AddListener((bool isVerified) =>
        {
            Debug.Log("验证回调");
            if (!isVerified)
            {
                NotificationCenter.Instance.Post("RtMessage", "验证失败");
                Application.Quit();
            }
            else
            {
                NotificationCenter.Instance.Post("RtMessage", "验证成功");
            }
        });
        if(isOpen1080)
        {
            rtPlayControl.SizeMode = JLCommon.ARGS_RT_STREAM_VGA;
            rtPlayControl.UpdateChanged();
        }
        // When HD is not supported, the size toggle is hidden and the frame rate is lowered.
        // Otherwise the button label follows the current size mode, and shows 1080 in place of VGA
        // when isOpen1080 is set.
        rtPlayControl.onRTStreamOpened.AddListener(() =>
        {
            if (!rtPlayControl.IsSupportHD)
            {
                sizeModeButton.gameObject.SetActive(false);
                NotificationCenter.Instance.Post("RtMessage", "不支持720");
                remoteDevice.frameRate = 17;
            }
            else
            {
                if (rtPlayControl.SizeMode.Equals(JLCommon.ARGS_RT_STREAM_VGA))
                {
                    sizeModeButton.GetComponentInChildren<Text>().text = "VGA";
                    if (isOpen1080)
                    {
                        sizeModeButton.GetComponentInChildren<Text>().text = "1080";
                    }
                    NotificationCenter.Instance.Post("RtMessage", "VGA");
                }
                else
                {
                    sizeModeButton.GetComponentInChildren<Text>().text = "720";
                    NotificationCenter.Instance.Post("RtMessage", "720");
                }
            }
        });
        // After any device error, if the current Wi-Fi SSID passes App.isJLWifi, the client is
        // recreated and a scene is loaded.
        remoteDevice.onError.AddListener((string msg) =>
        {
            ShowToast("请靠近飞行器 " + msg);
            NativeHelper nativeHelper = GetComponent<NativeHelper>();
            string ssid = nativeHelper.GetWifiSSID();
            if (App.isJLWifi(ssid))
            {
                Debug.Log("Error 重新连接");
                remoteDevice.CreateClient();
                Application.LoadLevel("sadsad");
            }
        });


        // Only packets whose first two bytes are 0x66 and 0x3E are parsed. Bytes up to index 8 are
        // read, so such packets are expected to be at least 9 bytes long.
        dataClient.m_OnRecvEvent.AddListener((byte[] data) =>
        {
            if (data[0] == 0x66 && data[1] == 0x3E)
            {
                power = data[2];
                wifiPower = data[8];
                int flags = data[5];
                // Bit 0 of byte 5 asks for a photo. isDroneTakePhoto stays true for 0.5 s through
                // DelayTakePhoto, so further packets carrying the same bit in that window do not
                // take more photos.
                bool photoRequested = Convert.ToBoolean(flags & 1);
                if (photoRequested && !isDroneTakePhoto)
                {
                    isDroneTakePhoto = true;
                    OnPhotoClick(null);
                    StartCoroutine(DelayTakePhoto());
                }
            }
        });
        CLoudButton.gameObject.SetActive(g_ISCLOUD);
        NotificationCenter.Instance.RemoveObserver("RtMessage");
        NotificationCenter.Instance.AddObserver("RtMessage", (name, msg) =>
        {
            ShowToast((string)msg);
        });
        // Must come before the property setters that follow, since they all dereference uiState.
        // Each setter is given its own stored value, which applies the matching sprites and
        // joystick state.
        uiState = FYDUIState.Instance;
        StaticHeightMode = uiState.staticHeightMode;
        GravityMode = uiState.gravityMode;
        noHeadMode = uiState.noHeadMode;
        oneKeyReturn = uiState.oneKeyReturn;
        // Any pending or running turn-out is cleared, so Update computes AIL and ELE normally from
        // the first frame.
        beingTurnOut = false;
        readyToTurnOut = false;
        // isDefaultLowSpeed overrides the saved index with 0, the slowest range.
        speedIndex = PlayerPrefs.GetInt(PREF_SPEED_INDEX, 2);
        if(isDefaultLowSpeed)
        {
            speedIndex = 0;
        }
        if (isStaticHeight)
        {
            StaticHeightMode = false;
        }
        // sizedMode chooses the 720P stream; otherwise the stream is VGA. Both branches call
        // UpdateChanged so the new size takes effect.
        if (uiState.sizedMode)
        {
            rtPlayControl.SizeMode = JLCommon.ARGS_RT_STREAM_720P;
            rtPlayControl.UpdateChanged();
        }
        else
        {
            rtPlayControl.SizeMode = JLCommon.ARGS_RT_STREAM_VGA;
            rtPlayControl.UpdateChanged();
        }
        if (uiState.revMode)
        {
            rtPlayControl.reverse = true;
        }
        if(uiState.rightHandMode)
        {
            leftJoystick.GetComponent<Image>().sprite = rLeftSp;
            rightJoystick.GetComponent<Image>().sprite = rRightSp;
        }
        else
        {
            leftJoystick.GetComponent<Image>().sprite = nLeftSp;
            rightJoystick.GetComponent<Image>().sprite = nRightSp;
        }
        // Trims are restored into the seekbars only when automatic parameter saving is on.
        // Otherwise the seekbars keep their own values, while uiState keeps its saved trims until
        // a seekbar changes.
        if (uiState.autoSaveParamters)
        {
            ELESeekbar.CurrentValue = uiState.ELESeekbarValue;
            AILSeekbar.CurrentValue = uiState.AILSeekbarValue;
            RUDDSeekbar.CurrentValue = uiState.RUDDSeekbarValue;
        }
        // Each trim seekbar stores its value in uiState, and Update reads it every frame, so trim
        // takes effect on the next frame. The middle sound plays at 0 or at either end
        // (±maxValue); the turn sound plays at any other step.
        ELESeekbar.onValueChanged.AddListener((value) =>
        {
            uiState.ELESeekbarValue = ELESeekbar.CurrentValue;
            if (value == 0 || value == ELESeekbar.maxValue || value == -ELESeekbar.maxValue)
            {
                AudioManager.Instance.PlayMiddle();
            }
            else
            {
                AudioManager.Instance.PlayTurn();
            }
        });
        AILSeekbar.onValueChanged.AddListener((value) =>
        {
            uiState.AILSeekbarValue = AILSeekbar.CurrentValue;
            if (value == 0 || value == AILSeekbar.maxValue || value == -AILSeekbar.maxValue)
            {
                AudioManager.Instance.PlayMiddle();
            }
            else
            {
                AudioManager.Instance.PlayTurn();
            }
        });
        RUDDSeekbar.onValueChanged.AddListener((value) =>
        {
            uiState.RUDDSeekbarValue = RUDDSeekbar.CurrentValue;
            if (value == 0 || value == RUDDSeekbar.maxValue || value == -RUDDSeekbar.maxValue)
            {
                AudioManager.Instance.PlayMiddle();
            }
            else
            {
                AudioManager.Instance.PlayTurn();
            }
        });
        CloudSeekbar.onValueChanged.AddListener((value) =>
        {
            uiState.CLOUDSeekbarValue = CloudSeekbar.CurrentValue;
            if (value == 0 || value == CloudSeekbar.maxValue || value == -CloudSeekbar.maxValue)
            {
                AudioManager.Instance.PlayMiddle();
            }
            else
            {
                AudioManager.Instance.PlayTurn();
            }
        });
        // The drawn-path follower drives the right stick through these three callbacks while
        // drawing mode is on.
        littleDrone.GetComponent<MoveOnPath>().onMoveStarted.AddListener(this.OnPathMoveStarted);
        littleDrone.GetComponent<MoveOnPath>().onMoveUpdate.AddListener(this.OnPathMoveUpdated);
        littleDrone.GetComponent<MoveOnPath>().onMoveEnded.AddListener(this.OnPathMoveEnded);
        // Drawing happens on the side opposite the hand mode: not on the right area in right-hand
        // mode, and on the right area otherwise.
        if(uiState.rightHandMode)
        {
            uiLineRenderer.rightAreaDraw = false;
        }
        else
        {
            uiLineRenderer.rightAreaDraw = true;
        }
        // The drawing surface and its drone marker stay hidden until drawing mode is turned on.
        if(!drawingMode)
        {
            uiLineRenderer.gameObject.SetActive(false);
            littleDrone.gameObject.SetActive(false);
        }
        SetupPocketSphinx();
        GetComponent<NativeHelper>().onNetWorkStateChanged.AddListener(OnNetworkStateChanged);

        // If the device is already recording when the scene opens, the recording UI and the timer
        // loop are resumed with the device's elapsed time.
        if (remoteDevice.IsRecording)
        {
            recording = true;
            recodingGroup.GetComponent<RecordGroup>().recordingTime = remoteDevice.GetRecordingTime();
            recodingGroup.SetActive(true);
            recodingGroup.GetComponent<RecordGroup>().StartRecord();
            StartCoroutine(RecordingCounter());
        }
    }

    /// <summary>
    /// Clears isDisConnecting five seconds after it is started.
    /// </summary>
    IEnumerator DelayConnectDevice()
    {
        yield return new WaitForSeconds(5);
        isDisConnecting = false;
        ShowToast("解除断开！");
    }

    /// <summary>
    /// Ends the 0.5 s window during which status packets cannot trigger another photo.
    /// </summary>
    IEnumerator DelayTakePhoto()
    {
        yield return new WaitForSeconds(0.5f);
        isDroneTakePhoto = false;
    }

    /// <summary>
    /// Clears isDroneCloudControl 0.3 s after it is started.
    /// </summary>
    IEnumerator DelayCloudControl()
    {
        yield return new WaitForSeconds(0.3f);
        isDroneCloudControl = false;
    }

    #region voice setup
    private PocketSphinx pocketSphinx;
    private string sphinxResult;
    /// <summary>
    /// Reset to 0 on every connection.
    /// </summary>
    private int preRecvNum = 0;
    private bool isDroneTakePhoto = false;
    private bool isDroneCloudControl = false; //OSD_UP_DOWN_CTR 位
    /// <summary>
    /// Loads the Chinese model when the locale is ZH_CN and the English model otherwise. The two
    /// listeners added here are removed again in OnDisable.
    /// </summary>
    private void SetupPocketSphinx()
    {
        pocketSphinx = PocketSphinx.Instance;
        if (I18n.Instance.CurrentLocale == I18n.ZH_CN)
        {
            print("使用中文语音识别");
            pocketSphinx.Setup("zh-ptm");
        }
        else
        {
            print("使用英文语音识别");
            pocketSphinx.Setup("en");
        }
        pocketSphinx.onParticalResult.AddListener(new UnityAction<string>(this.OnSphinxParticalResult));
        pocketSphinx.onResult.AddListener(new UnityAction<string>(this.OnSphinxResult));
    }

    /// <summary>
    /// Keeps the lowercase partial result and restarts listening. The final result is acted on only
    /// if it matches this stored text.
    /// </summary>
    public void OnSphinxParticalResult(string result)
    {
        sphinxResult = result.ToLower();
        pocketSphinx.Stop();
        pocketSphinx.StartListening();
    }

    /// <summary>
    /// The final text must equal the last partial result, both lowercased; otherwise nothing
    /// happens. sphinxResult is emptied afterwards, so each command needs a fresh partial result.
    /// </summary>
    public void OnSphinxResult(string result)
    {
        result = result.ToLower();
        if (result.Equals(sphinxResult))
        {
            Debug.Log("Result: " + result);
            // The checks run in order and the first match wins. For example, a phrase containing
            // both "takeoff" and "land" takes off.
            if (result.Contains("起飞") || result.Contains("一键起飞") || result.Contains("takeoff"))
            {
                this.TakeOff();
                Toast.ShowToast(result, 1);
            }
            else if (result.Contains("降落") || result.Contains("一键降落") || result.Contains("land"))
            {
                this.Land();
                Toast.ShowToast("land", 1);
            }
            else if (result.Contains("停止") || result.Contains("紧急停止") || result.Contains("stop"))
            {
                this.Stop();
                Toast.ShowToast(result, 1);
            }
            else if (result.Contains("高一点") || result.Contains("higher"))
            {
                // Height commands push the left stick fully up or down for 0.5 s and then center
                // it, which gives THR a short pulse away from 128.
                RunAction(
                () =>
                {
                    leftJoystick.InputVector = new Vector2(0, 1);
                },
                () =>
                {
                    leftJoystick.InputVector = new Vector2(0, 0);
                }, 0.5f);
            }
            else if (result.Contains("低一点") || result.Contains("lower"))
            {
                RunAction(
                () =>
                {
                    leftJoystick.InputVector = new Vector2(0, -1);
                },
                () =>
                {
                    leftJoystick.InputVector = new Vector2(0, 0);
                }, 0.5f);
            }
            else if (result.Contains("向前") || result.Contains("forward"))
            {
                // Direction commands push the right stick halfway for 2 s. While recognition runs,
                // Update uses the 77..179 range, so forward gives ELE (0.5+1)*0.5*102+77 = 153.5 →
                // 153, then 154 after the off-center nudge.
                Toast.ShowToast(result, 1);
                RunAction(
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, 0.5f);
                },
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, 0);
                }, 2);
            }
            else if (result.Contains("向左") || result.Contains("toleft") || result.Contains("left"))
            {
                Toast.ShowToast("to left", 1);
                RunAction(
                () =>
                {
                    rightJoystick.InputVector = new Vector2(-0.5f, 0);
                },
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, 0);
                }, 2);
            }
            else if (result.Contains("向后") || result.Contains("backward"))
            {
                Toast.ShowToast(result, 1);
                RunAction(
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, -0.5f);
                },
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, 0);
                }, 2);
            }
            else if (result.Contains("向右") || result.Contains("toright") || result.Contains("right"))
            {
                Toast.ShowToast("to right", 1);
                RunAction(
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0.5f, 0);
                },
                () =>
                {
                    rightJoystick.InputVector = new Vector2(0, 0);
                }, 2);
            }
        }
        sphinxResult = string.Empty;
    }

    /// <summary>
    /// Runs the first action at once and the second after waitBetween seconds. If the GameObject is
    /// deactivated before the wait ends, the second action never runs.
    /// </summary>
    private IEnumerator RunActionImpl(Action action1, Action action2, float waitBetween)
    {
        action1();
        yield return new WaitForSeconds(waitBetween);
        action2();
    }

    /// <summary>
    /// Starts the two-step sequence as a coroutine on this component and returns immediately.
    /// </summary>
    private void RunAction(Action action1, Action action2, float waitBetween)
    {
        StartCoroutine(RunActionImpl(action1, action2, waitBetween));
    }
    #endregion

    /// <summary>
    /// Saves uiState so the modes are restored by the next Start. The new UnityAction instances
    /// compare equal to the ones added in SetupPocketSphinx, since both wrap the same method on the
    /// same target, so RemoveListener finds them.
    /// </summary>
    void OnDisable()
    {
        uiState.Save();
        if (recording)
        {
        }
        pocketSphinx.onParticalResult.RemoveListener(new UnityAction<string>(this.OnSphinxParticalResult));
        pocketSphinx.onResult.RemoveListener(new UnityAction<string>(this.OnSphinxResult));
        pocketSphinx.Stop();
    }

    public void OnNetworkStateChanged()
    {
    }

    /// <summary>
    /// Losing focus stops the live stream and ends phone-side recording. SD card recording is left
    /// running, because only recordings that are not card recordings are stopped here.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Debug.Log("后台返回，继续播放");
            rtPlayControl.StartRTPlay();
        }
        else
        {
            Debug.Log("退到后台停止播放");
            rtPlayControl.StopRTPlay();
            if(recording && !recodingGroup.GetComponent<RecordGroup>().isCardRecord)
            {
                recording = false;
                remoteDevice.StopNoCardRecord();
                recodingGroup.SetActive(false);
                recodingGroup.GetComponent<RecordGroup>().StopRecord();
            }
            
        }
    }

    /// <summary>
    /// Rebuilds every protocol field each frame from the joysticks, trims and modes. Nothing is
    /// sent here; FixedUpdate sends whatever this produced last.
    /// </summary>
    void Update()
    {
        // Accelerometer x and y feed the right stick directly, so a tilt of 0.5 on x acts like
        // half stick to the right.
        if (GravityMode)
        {
            float x = Input.acceleration.x;
            float y = Input.acceleration.y;
            float z = Input.acceleration.z;
            Debug.Log("x: " + x + " y: " + y + " z: " + z);
            rightJoystick.InputVector = new Vector2(x, y);
        }

        // Skipped while a turn-out runs, so the extreme AIL or ELE value set below stays in the
        // protocol until StartTurnOut clears beingTurnOut.
        if (!beingTurnOut)
        {
            //AIL 0~255 ELE 0~255
            int valueLow = 128 - (int)(128f * speedValues[speedIndex]);
            // With speedIndex 1 (0.6): 128*0.6 = 76.8 → 76, so the range is 52..204.
            int valueHigh = 128 + (int)(128f * speedValues[speedIndex]);
            // Voice recognition limits the range to ±51 around 128. Drawing mode then widens it to
            // ±57, and because it is checked second it takes precedence when both apply.
            if (pocketSphinx != null && pocketSphinx.isRecognizing)
            {
                valueLow = 77; //128 - 51
                valueHigh = 179; //128 + 51
            }
            if (drawingMode)
            {
                valueLow = 71;
                valueHigh = 185;
            }
            // Maps a stick axis from -1..1 linearly onto valueLow..valueHigh. With range 52..204,
            // a horizontal value of 0 gives 1*0.5*152+52 = 128 and a value of 1 gives 204.
            int AIL = (int)((rightJoystick.Horizontal() + 1) * 0.5f * (valueHigh - valueLow) + valueLow);
            int ELE = (int)((rightJoystick.Vertical() + 1) * 0.5f * (valueHigh - valueLow) + valueLow);
            // In right-hand mode ELE comes from the left stick's vertical axis, and THR later
            // comes from the right stick. AIL still comes from the right stick.
            if (uiState.rightHandMode)
            {
                ELE = (int)((leftJoystick.Vertical() + 1) * 0.5f * (valueHigh - valueLow) + valueLow);
            }
            // After trimming, any value off 128 is pushed one step further away (129 → 130, 127 →
            // 126), so a non-center value always differs from 128 by at least 2. Exactly 128 is
            // left unchanged. The result is then clamped to 0..255.
            AIL += uiState.AILSeekbarValue * perParameters;
            if (AIL < 128)
            {
                AIL--;
            }
            if (AIL > 128)
            {
                AIL++;
            }
            if (AIL > 255)
            {
                AIL = 255;
            }
            else if (AIL < 0)
            {
                AIL = 0;
            }
            ELE += uiState.ELESeekbarValue * perParameters;
            if (ELE < 128)
            {
                ELE--;
            }
            if (ELE > 128)
            {
                ELE++;
            }
            if (ELE > 255)
            {
                ELE = 255;
            }
            else if (ELE < 0)
            {
                ELE = 0;
            }
            // Only the lower half is compressed toward 128 by 0.8. For example, 0 becomes 128 -
            // (int)102.4 = 26, while the upper half keeps its full reach to 255.
            if (AIL < 128)
            {
                AIL = 128 - (int)((128 - AIL) * 0.8);
            }
            if (ELE < 128)
            {
                ELE = 128 - (int)((128 - ELE) * 0.8);
            }
            // The clamping above keeps both casts within 0..255.
            protocol.AIL = (byte)AIL;
            protocol.ELE = (byte)ELE;
            Debug.Log("AIL = " + AIL + "ELE = " + ELE);
        }

        //THR 0~255
        protocol.THR = (byte)Math.Min(255, (leftJoystick.Vertical() + 1) * 0.5f * 256f);
        // THR maps the vertical axis to 0..256 and is capped at 255: -1 gives 0, 0 gives 128 and 1
        // gives 255. Right-hand mode replaces it with the right stick's vertical axis.
        if(uiState.rightHandMode)
        {
            protocol.THR = (byte)Math.Min(255, (rightJoystick.Vertical() + 1) * 0.5f * 256f);
        }
        // With speedIndex 2 (0.5), RUDD spans 64..192, so a centered left stick gives 128.
        int valueLowRudd = 128 - (int)(128f * rotateValues[speedIndex]);
        int valueHighRudd = 128 + (int)(128f * rotateValues[speedIndex]);
        int RUDD = (int)((leftJoystick.Horizontal() + 1) * 0.5f * (valueHighRudd - valueLowRudd) + valueLowRudd);
        // RUDD trim uses a fixed 2 per step rather than perParameters. The same off-center nudge
        // and 0..255 clamp follow.
        RUDD += uiState.RUDDSeekbarValue * 2;
        if (RUDD < 128)
        {
            RUDD--;
        }
        if (RUDD > 128)
        {
            RUDD++;
        }
        if (RUDD > 255)
        {
            RUDD = 255;
        }
        else if (RUDD < 0)
        {
            RUDD = 0;
        }
        if (beginRotate)
        {
        }
        else
        {
            protocol.RUDD = (byte)RUDD;
        }
        // Maps the cloud seekbar value linearly: value 0 gives 50, and each step adds 5.
        protocol.CLOUDROT = (uiState.CLOUDSeekbarValue + 10) * 5;
        // While armed, the first right-stick axis past ±0.75 sets AIL or ELE to 0 or 255 and
        // starts the turn-out. Horizontal is checked before vertical.
        if (readyToTurnOut)
        {
            if (rightJoystick.Horizontal() >= 0.75f)
            {
                protocol.AIL = 0xff;
                beingTurnOut = true;
            }
            else if (rightJoystick.Horizontal() <= -0.75f)
            {
                protocol.AIL = 0x00;
                beingTurnOut = true;
            }
            else if (rightJoystick.Vertical() >= 0.75f)
            {
                protocol.ELE = 0xff;
                beingTurnOut = true;
            }
            else if (rightJoystick.Vertical() <= -0.75f)
            {
                protocol.ELE = 0x00;
                beingTurnOut = true;
            }
            // The TURN_OUT bit is set on every frame the mode is armed. Once triggered,
            // readyToTurnOut is false, so the next frame's else branch clears the bit, while AIL
            // and ELE keep their extreme value for 0.3 s.
            protocol.FLAG |= (byte)TURN_OUT;
            if (beingTurnOut)
            {
                readyToTurnOut = false;
                StartCoroutine(StartTurnOut());
            }
        }
        else
        {
            protocol.FLAG &= (byte)(~TURN_OUT);
        }

        // NO_HEAD and RETURN_BACK follow their mode properties every frame, so each bit stays set
        // for as long as its mode is on.
        if (noHeadMode)
        {
            protocol.FLAG |= (byte)NO_HEAD;
        }
        else
        {
            protocol.FLAG &= (byte)(~NO_HEAD);
        }

        if (oneKeyReturn)
        {
            protocol.FLAG |= (byte)RETURN_BACK;
        }
        else
        {
            protocol.FLAG &= (byte)(~RETURN_BACK);
        }
        // Pausing leaves drawing mode, and dataClient receives the same pause state.
        if (pause && drawingMode)
        {
            this.OnDrawingModeButtonClick(drawingButton);
        }
        if (dataClient != null)
        {
            dataClient.pause = pause;
        }
    }

    /// <summary>
    /// Holds protocol.RUDD at its last value for 0.4 s.
    /// </summary>
    private IEnumerator StartRotate()
    {
        beginRotate = true;
        yield return new WaitForSeconds(0.4f);
        beginRotate = false;
    }

    /// <summary>
    /// Time accumulators for FixedUpdate: cost paces packets and costAudio paces the no-head sound.
    /// </summary>
    private float cost;
    private float costAudio;
    private bool readyToTurnOut;
    private bool beingTurnOut;
    private bool recording;
    private Vector2 prePoint;

    /// <summary>
    /// cost is reset to 0 rather than reduced by duration, so any time past the threshold is
    /// dropped. The interval is therefore a whole number of fixed steps.
    /// </summary>
    void FixedUpdate()
    {
        cost += Time.fixedDeltaTime;
        if (cost >= duration)
        {
            cost = 0;
            Debug.Log(protocol.ToString());
            if (remoteDevice != null && remoteDevice.isConnected)
            {
                if (!pause)
                {
                    // BitConverter.ToString gives uppercase hex pairs joined by '-'. Splitting and
                    // re-joining with spaces turns {0x66, 0x80} into "66 80". Control data goes
                    // out only after verification.
                    var message = BitConverter.ToString(protocol.data).Split('-');
                    if(JLRemoteDevice.isVerified)
                    {
                        dataClient.Send(string.Join(" ", message));
                    }
                }
                else
                {
                    // While paused, offData goes through SendOff instead. This path is not gated
                    // on verification.
                    var offMsg = BitConverter.ToString(protocol.offData).Split('-');
                    dataClient.SendOff(string.Join(" ", offMsg));
                }
            }
        }
        // costAudio keeps growing while no-head mode is off. Turning the mode on after a second or
        // more therefore plays the sound on the next fixed step.
        costAudio += Time.fixedDeltaTime;
        if (noHeadMode)
        {
            if (costAudio >= 1f)
            {
                costAudio = 0;
                AudioManager.Instance.PlayTurn();
            }
        }
    }

    /// <summary>
    /// Ends a turn-out 0.3 s after it was triggered. It clears the bit, lets Update compute AIL and
    /// ELE again and restores the button sprite.
    /// </summary>
    private IEnumerator StartTurnOut()
    {
        yield return new WaitForSeconds(0.3f);
        protocol.FLAG &= (byte)(~TURN_OUT);
        beingTurnOut = false;
        turnOutButton.GetComponent<Image>().sprite = closeTurnOut;
    }

    /// <summary>
    /// Sets a FLAG bit for one second and then clears it, turning a button press into a pulse the
    /// device sees in about 25 packets at the default 0.04 s interval. When the CORRECTION pulse
    /// ends, it also turns the gyroscope state off.
    /// </summary>
    private IEnumerator AddFlag(int flag)
    {
        protocol.FLAG |= (byte)flag;
        yield return new WaitForSeconds(1f);
        protocol.FLAG &= (byte)(~flag);
        if(flag == CORRECTION)
        {
            EnableGyroscope = false;
        }
    }

    #region Protocol attributes

    /// <summary>
    /// One bit each in the FLAG byte: TAKE_OFF 2, LAND 4, STOP 8, RETURN_BACK 16, NO_HEAD 32,
    /// TURN_OUT 64, CORRECTION 128. The code here sets and clears only the bits from TAKE_OFF up.
    /// </summary>
    static int NULL_START = 1;
    static int TAKE_OFF = NULL_START << 1;
    static int LAND = NULL_START << 2;
    static int STOP = NULL_START << 3;
    static int RETURN_BACK = NULL_START << 4;
    static int NO_HEAD = NULL_START << 5;
    static int TURN_OUT = NULL_START << 6;
    static int CORRECTION = NULL_START << 7;

    #endregion

    /// <summary>
    /// The take-off, land and stop flags are pulsed only in static-height mode; otherwise only the
    /// base behavior runs.
    /// </summary>
    public override void TakeOff()
    {
        base.TakeOff();
        if (StaticHeightMode)
        {
            StartCoroutine(AddFlag(TAKE_OFF));
        }
    }

    public override void Land()
    {
        base.Land();
        if (StaticHeightMode)
        {
            StartCoroutine(AddFlag(LAND));
        }
    }

    /// <summary>
    /// Ignored while a turn-out is running. Otherwise each press toggles the armed state. Arming
    /// starts a 4 s timeout, and disarming clears the bit at once.
    /// </summary>
    public override void TurnOut()
    {
        base.TurnOut();
        if (beingTurnOut) return;
        readyToTurnOut = !readyToTurnOut;
        if (readyToTurnOut)
        {
            turnOutButton.GetComponent<Image>().sprite = openTurnOut;
            StartCoroutine(TurnOutReset());
        }
        else
        {
            protocol.FLAG &= (byte)(~TURN_OUT);
            turnOutButton.GetComponent<Image>().sprite = closeTurnOut;
        }
    }

    /// <summary>
    /// If nothing triggered within 4 s of arming, the turn-out is disarmed and the sprite reset. A
    /// turn-out that did trigger is left for StartTurnOut to finish.
    /// </summary>
    private IEnumerator TurnOutReset()
    {
        yield return new WaitForSeconds(4f);
        if (!beingTurnOut)
        {
            protocol.FLAG &= (byte)(~TURN_OUT);
            beingTurnOut = false;
            turnOutButton.GetComponent<Image>().sprite = closeTurnOut;
            readyToTurnOut = false;
        }
    }

    /// <summary>
    /// In static-height mode, besides pulsing STOP, this also leaves drawing mode so the drawn path
    /// stops steering the right stick.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        Debug.Log("Stop");
        if (StaticHeightMode)
        {
            StartCoroutine(AddFlag(STOP));
            if (drawingMode)
            {
                this.OnDrawingModeButtonClick(drawingButton);
            }
        }
    }

    public void ShowToast(string text)
    {
        //不要在这里弹toast
    }

    /// <summary>
    /// Shows the text twice: in an instance of toastPrefab and through the static Toast.ShowToast,
    /// each for 1 s.
    /// </summary>
    public void ShowToasts(string text)
    {
        GameObject toast = Instantiate(toastPrefab);
        Toast t = toast.GetComponent<Toast>();
        toast.GetComponentInChildren<UnityEngine.UI.Text>().text = text;
        t.Show(1);

        Toast.ShowToast(text, 1);
    }

    public void OnRecordError(int state, string text)
    {
        ShowToast("录像出错");
        Debug.Log("state " + state + " text " + text);
    }

    /// <summary>
    /// When the device is not connected, this shows a toast and returns before the base handler or
    /// the shutter sound. With the SD card online, the photo goes to the card and its callback
    /// reports the result. Otherwise TakePhoto is used, and the onTakePhoto listener from Start
    /// shows the success toast.
    /// </summary>
    public override void OnPhotoClick(Button button)
    {
        if (!remoteDevice.isConnected)
        {
            ShowToasts(I18n.Instance.s("SnapConnect"));
            return;
        }
        base.OnPhotoClick(button);
        AudioManager.Instance.PlayerShutter();

        if (remoteDevice.sdCardState.Equals(JLCommon.ARGS_SDCARD_ONLINE))
        {
            remoteDevice.SDCardTakePhoto(delegate(JLMessage msg)
            {
                if (msg.args[0].Equals(JLCommon.ARGS_TAKE_PHOTO_SUCCESS))
                {
                    ShowToast(I18n.Instance.s("SDCSuc"));
                    GameObject toast = Instantiate(toastPrefab);
                    Toast t = toast.GetComponent<Toast>();
                    toast.GetComponentInChildren<UnityEngine.UI.Text>().text = I18n.Instance.s("SDCSuc");
                    t.Show(1);
                    Toast.ShowToast(I18n.Instance.s("SDCSuc"), 1);
                }
                else
                {
                    ShowToast("error：" + msg.args[1]);
                    GameObject toast = Instantiate(toastPrefab);
                    Toast t = toast.GetComponent<Toast>();
                    toast.GetComponentInChildren<UnityEngine.UI.Text>().text = "错误：" + msg.args[1];
                    t.Show(1);
                }
            });
        }
        else
        {
            remoteDevice.TakePhoto();
        }
    }

    /// <summary>
    /// Ticks every 0.5 s while recording is true. For card recordings it adds 0.5 s itself;
    /// otherwise it copies the device's own recording time. Setting recording to false ends the
    /// loop after its current wait.
    /// </summary>
    IEnumerator RecordingCounter()
    {
        while (recording)
        {
            if(recodingGroup.GetComponent<RecordGroup>().isCardRecord)
            {
                recodingGroup.GetComponent<RecordGroup>().recordingTime += 0.5f;
            }
            else
            {
                recodingGroup.GetComponent<RecordGroup>().recordingTime = remoteDevice.GetRecordingTime();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// With the SD card online, this toggles card recording according to the device's record state.
    /// The UI and counter start only after the device reports success. Otherwise it toggles
    /// phone-side recording, starting the live stream first if needed, and updates the UI
    /// immediately.
    /// </summary>
    public void VALLATRODeviceRecord(Button button)
    {
        if (remoteDevice.sdCardState.Equals(JLCommon.ARGS_SDCARD_ONLINE))
        {
            recodingGroup.GetComponent<RecordGroup>().isCardRecord = true;
            if (!remoteDevice.sdCardRecordState.Equals(JLCommon.ARGS_IN_RECORDING))
            {
                remoteDevice.SDCardStartRecord(delegate(JLMessage msg)
                {
                    if (msg.args[0].Equals(JLCommon.ARGS_START_RECORD_SUCCESS))
                    {
                        ShowToast(I18n.Instance.s("SDCardStartRecord"));
                        recording = true;
                    }
                    else
                    {
                        ShowToast("错误: " + msg.args[1]);
                        return;
                    }
                    recodingGroup.SetActive(true);
                    recodingGroup.GetComponent<RecordGroup>().StartRecord();
                    StartCoroutine(RecordingCounter());
                });
            }
            else
            {
                remoteDevice.SDCardStopRecord(delegate(JLMessage msg)
                {
                    if (msg.args[0].Equals(JLCommon.ARGS_STOP_RECORD_SUCCESS))
                    {
                        ShowToast(I18n.Instance.s("SDCardStopRecord"));
                    }
                    else
                    {
                        ShowToast("错误: " + msg.args[1]);
                    }
                    recording = false;
                    recodingGroup.GetComponent<RecordGroup>().recordingTime = 0;
                    recodingGroup.SetActive(false);
                    recodingGroup.GetComponent<RecordGroup>().StopRecord();
                });
            }
        }
        else
        {
            recodingGroup.GetComponent<RecordGroup>().isCardRecord = false;
            if (!remoteDevice.IsRecording)
            {
                if (!rtPlayControl.IsRTStreamOpened)
                {
                    rtPlayControl.StartRTPlay();
                }
                remoteDevice.StartNoCardRecord();
                recording = true;
                ShowToast(I18n.Instance.s("StartRecord"));
                recodingGroup.SetActive(true);
                recodingGroup.GetComponent<RecordGroup>().StartRecord();
                StartCoroutine(RecordingCounter());
            }
            else
            {
                remoteDevice.StopNoCardRecord();
                recording = false;
                recodingGroup.GetComponent<RecordGroup>().recordingTime = 0;
                ShowToast(I18n.Instance.s("StopRecord"));
                recodingGroup.SetActive(false);
                recodingGroup.GetComponent<RecordGroup>().StopRecord();
            }
        }
    }

    /// <summary>
    /// When not connected, only a toast is shown. Recording starts or stops only when
    /// App.isVALLATRODevice is true.
    /// </summary>
    public override void OnRecordClick(Button button)
    {
        if (!remoteDevice.isConnected)
        {
            ShowToasts(I18n.Instance.s("SnapConnect"));
            return;
        }
        base.OnRecordClick(button);
        AudioManager.Instance.PlayTurn();
        if (App.isVALLATRODevice)
        {
            VALLATRODeviceRecord(button);
            return;
        }
    }

    /// <summary>
    /// The current stream state decides the action, so the button's sprite follows the real stream
    /// rather than a stored flag.
    /// </summary>
    public override void OnPreviewClick(Button button)
    {
        base.OnPreviewClick(button);
        if (rtPlayControl.IsRTStreamOpened)
        {
            rtPlayControl.StopRTPlay();
            button.GetComponent<Image>().sprite = closePreviewSprite;
        }
        else
        {
            rtPlayControl.StartRTPlay();
            button.GetComponent<Image>().sprite = openPreviewSprite;
        }
    }

    /// <summary>
    /// Returns the first T found on a descendant, skipping any T on com's own GameObject, or null
    /// if there is none.
    /// </summary>
    public T GetComponentInChild<T>(Component com) where T : Component
    {
        Component[] list = com.GetComponentsInChildren<T>();
        foreach (Component l in list)
        {
            if (l.gameObject != com.gameObject)
            {
                return (T)l;
            }
        }
        return null;
    }

    #region Button Callback

    public override void OnStaticHeightClick(Button button)
    {
        StaticHeightMode = !StaticHeightMode;
    }

    public override void OnGravityClick(Button button)
    {
        GravityMode = !GravityMode;
    }

    public override void OnRevButtonClick(Button button)
    {
        rtPlayControl.reverse = !rtPlayControl.reverse;
    }

    /// <summary>
    /// Entering VR mode clicks the show/hide button if its label reads "On" and disables it.
    /// Leaving VR mode clicks it back if the label reads "Off" and re-enables it.
    /// </summary>
    public override void OnVRButtonClick(Button button)
    {
        Debug.Log("OnVRButtonClick");
        rtPlayControl.VRMode = !rtPlayControl.VRMode;
        vrMode = rtPlayControl.VRMode;
        if (vrMode && showHideButton.GetComponentInChildren<Text>().text.Equals("On"))
        {
            showHideButton.onClick.Invoke();
            showHideButton.interactable = false;
        }
        if (!vrMode && showHideButton.GetComponentInChildren<Text>().text.Equals("Off"))
        {
            showHideButton.onClick.Invoke();
            showHideButton.interactable = true;
        }
    }

    public override void OnNoHeadButtonClick(Button button)
    {
        Debug.Log("nohead");
        noHeadMode = !noHeadMode;
    }

    /// <summary>
    /// Ignored while a correction is already running. One press raises CORRECTION for one second,
    /// after which AddFlag turns EnableGyroscope off again.
    /// </summary>
    public override void OnGyroscopeButtonClick(Button button)
    {
        if (!EnableGyroscope)
        {
            EnableGyroscope = true;
            StartCoroutine(AddFlag(CORRECTION));
        }
    }

    /// <summary>
    /// Cycles through the speed levels, wrapping modulo their count: with three levels, 2 goes back
    /// to 0.
    /// </summary>
    public override void OnSpeedButtonClick(Button button)
    {
        speedIndex = (speedIndex + 1) % speedValues.Length;
    }

    /// <summary>
    /// Toggles between VGA and 720P; any size other than VGA switches to VGA.
    /// </summary>
    public override void OnSizeModeButtonClick(Button button)
    {
        if (rtPlayControl.SizeMode.Equals(JLCommon.ARGS_RT_STREAM_VGA))
        {
            rtPlayControl.SizeMode = JLCommon.ARGS_RT_STREAM_720P;
        }
        else
        {
            rtPlayControl.SizeMode = JLCommon.ARGS_RT_STREAM_VGA;
        }
        rtPlayControl.UpdateChanged();
    }

    /// <summary>
    /// Turning drawing mode on hides the direction joysticks (unless the debug view is on) and
    /// stops them receiving touches, so touches reach the drawing surface. Turning it off restores
    /// them, centers the right stick and clears the drawn line.
    /// </summary>
    public override void OnDrawingModeButtonClick(Button button)
    {
        drawingMode = !drawingMode;
        if (drawingMode)
        {
            if (!App.showDebugView)
            {
                dirJoystickGroup.GetComponent<CanvasGroup>().alpha = 0;
            }
            dirJoystickGroup.GetComponent<CanvasGroup>().blocksRaycasts = false;
            uiLineRenderer.gameObject.SetActive(true);
            littleDrone.gameObject.SetActive(true);
            button.GetComponent<Image>().sprite = openDrawingSprite;
        }
        else
        {
            if (!App.showDebugView)
            {
                dirJoystickGroup.GetComponent<CanvasGroup>().alpha = 1;
            }
            dirJoystickGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
            rightJoystick.InputVector = new Vector2(0, 0);
            uiLineRenderer.Reset();
            littleDrone.GetComponent<MoveOnPath>().Hide();
            uiLineRenderer.gameObject.SetActive(false);
            littleDrone.gameObject.SetActive(false);
            button.GetComponent<Image>().sprite = closeDrawingSprite;
        }
    }

    private void OnPathMoveStarted()
    {
        prePoint = Vector2.zero;
    }

    /// <summary>
    /// prePoint is reset to Vector2.zero at start and then used as a marker, so the first point
    /// only seeds it; a real point at exactly (0,0) is treated the same way. Example: moving from
    /// (10,10) to (13,14) gives (3,4) → (0.6,0.8) → (0.24,0.32) at scale 0.4.
    /// </summary>
    private void OnPathMoveUpdated(Vector2 point)
    {
        if (prePoint == Vector2.zero)
        {
            prePoint = point;
            return;
        }
        Vector2 direction = point - prePoint;
        direction = direction.normalized;
        rightJoystick.InputVector = direction * drawModeDirectionScale;
        prePoint = point;
    }

    private void OnPathMoveEnded()
    {
        rightJoystick.InputVector = new Vector2(0, 0);
    }

    /// <summary>
    /// While listening starts, the speech text is shown for 4 s. While recognition runs, Update
    /// narrows the AIL and ELE range to 77..179.
    /// </summary>
    public override void OnVoiceButtonClick(Button button)
    {
        if (pocketSphinx.isRecognizing)
        {
            pocketSphinx.Stop();
            button.GetComponent<Image>().sprite = openSpeechSprite;
        }
        else
        {
            pocketSphinx.StartListening();
            button.GetComponent<Image>().sprite = closeSpeechSprite;
            RunAction(() =>
            {
                speechText.gameObject.SetActive(true);
            },
            () =>
            {
                speechText.gameObject.SetActive(false);
            }, 4f);
        }
    }

    public override void OnReturnBackButtonClick(Button button)
    {
        oneKeyReturn = !oneKeyReturn;
    }

    /// <summary>
    /// When the controls reappear in static-height mode, the left stick's vertical spring is
    /// re-applied and the stick centered. The mode setter skips this while the controls are hidden.
    /// </summary>
    public override void OnControlWrapperHide(bool isHide)
    {
        base.OnControlWrapperHide(isHide);
        if (!isHide && StaticHeightMode)
        {
            leftJoystick.bounceVertical = true;
            leftJoystick.InputVector = new Vector2(0, 0);
        }
    }

    #endregion
    private static float g_curLoadTime = 0.0f;
    /// <summary>
    /// Start shows the cloud button according to this flag.
    /// </summary>
    private static bool g_ISCLOUD = false;
}
