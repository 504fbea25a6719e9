/*
 * Declares the references, flags and sprites that protocol controller subclasses work with, plus
 * an empty virtual handler for each control; calling any handler on this base class does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the flight-protocol controllers: the screen's controls that SnapControlController
/// hands over, the shared state, the mode sprites, and a hook for each button.
/// </summary>
public class ProtocolController : MonoBehaviour
{
    /// <summary>
    /// In the built scenes the protocol objects have only their sprite fields filled, so these
    /// buttons and speechText stay empty until other code sets them.
    /// </summary>
    public Button recordButton;
    public Button showHideButton;
    public Button landButton;
    public Button takeOffButton;
    public Button turnOutButton;
    public Button stopButton;
    public Button revButton;
    public Button vrButton;
    public Button noHeadButton;
    public Button gyroscopeButton;
    public Button speedButton;
    public Button gravityButton;
    public Button staticHeightButton;
    public Button sizeModeButton;
    public Button voiceButton;
    public Button drawingButton;
    public Button returnButton;
    public Text speechText;

    /// <summary>
    /// Nothing in this class reads these references; they exist for subclasses to use.
    /// </summary>
    public Seekbar AILSeekbar;
    public Seekbar ELESeekbar;
    public Seekbar RUDDSeekbar;
    public GameObject gasJoystickGroup;
    public GameObject dirJoystickGroup;
    public UILineRenderer uiLineRenderer;
    public Image littleDrone;
    public CustomDataClient dataClient;

    /// <summary>
    /// These flags have no logic here; subclasses and other code read and set them directly.
    /// </summary>
    public bool pause;
    public bool vrMode;
    public bool drawingMode;

    /// <summary>
    /// Each mode has an open sprite and a close sprite; the scenes give every one a blank Sprite
    /// named after its field, such as openNoHeadSprite.
    /// </summary>
    public Sprite openNoHeadSprite, closeNoHeadSprite;
    public Sprite openGyroscopeSprite, closeGyroscopeSprite;
    public Sprite openOneKeyReturnSprite, closeOneKeyReturnSprite;
    public Sprite openStaticHeightSprite, closeStaticHeightSprite;
    public Sprite openGravitySprite, closeGravitySprite;
    public Sprite openPreviewSprite, closePreviewSprite;
    public Sprite openDrawingSprite, closeDrawingSprite;
    public Sprite openSpeechSprite, closeSpeechSprite;
    public Sprite openTurnOut, closeTurnOut;

    /// <summary>
    /// Every hook is empty here, so a subclass that does not override one ignores that control.
    /// Most hooks take a Button, while TakeOff, Land, TurnOut and Stop take nothing.
    /// </summary>
    public virtual void OnPhotoClick(Button button) { }
    public virtual void OnRecordClick(Button button) { }
    public virtual void OnPreviewClick(Button button) { }
    public virtual void TakeOff() { }
    public virtual void Land() { }
    public virtual void TurnOut() { }
    public virtual void Stop() { }
    public virtual void OnStaticHeightClick(Button button) { }
    public virtual void OnGravityClick(Button button) { }
    public virtual void OnRevButtonClick(Button button) { }
    public virtual void OnVRButtonClick(Button button) { }
    public virtual void OnNoHeadButtonClick(Button button) { }
    public virtual void OnGyroscopeButtonClick(Button button) { }
    public virtual void OnSpeedButtonClick(Button button) { }
    public virtual void OnSizeModeButtonClick(Button button) { }
    public virtual void OnDrawingModeButtonClick(Button button) { }
    public virtual void OnVoiceButtonClick(Button button) { }
    public virtual void OnReturnBackButtonClick(Button button) { }
    public virtual void OnControlWrapperHide(bool isHide) { }
}
