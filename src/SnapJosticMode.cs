/*
 * Turns a touch area into a floating joystick: a press moves a joystick found by name to the touch
 * point, shows it and forwards the press, and drags go straight to it. Releasing or leaving the
 * area hides it. The lookup happens in Awake, so an object named jostickName must be active in the
 * scene by then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SnapJosticMode : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    public string jostickName = "JoystickLeft";
    private GameObject jostick; //摇杆；
    private Joystick joy;
    public RectTransform rect;

    private Image bg;
    public float interval = 0.1f;
    private bool isPointDown;
    private float lastInvokeTime;

    void Awake()
    {
        jostick = GameObject.Find(jostickName);
        joy = jostick.GetComponent<Joystick>();
        bg = GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
        jostick.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // rect falls back to this object's own RectTransform; touch points are mapped into this
        // area.
        if (rect == null)
        {
            rect = bg.GetComponent<RectTransform>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While held, logs at most once per interval seconds.
        if (isPointDown && Time.time - lastInvokeTime > interval)
        {
            lastInvokeTime = Time.time;
            Debug.Log("长按");
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        jostick.gameObject.SetActive(true);

        isPointDown = true;
        lastInvokeTime = Time.time;
        Debug.Log("鼠标按下" + eventData.position.x + "," + eventData.position.y);
        Vector2 localPos;//设置点到指定的坐标
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out localPos))
        {


            // The local point is relative to the pivot; adding half the size shifts it to the
            // lower-left corner. For example, with a centred pivot on a 400×300 area, (-100, 50)
            // becomes (100, 200).
            localPos.x = rect.sizeDelta.x / 2 + localPos.x;
            localPos.y = rect.sizeDelta.y / 2 + localPos.y;
            Debug.Log("pos:" + localPos.x + "," + localPos.y);
            jostick.GetComponent<Image>().rectTransform.anchoredPosition = localPos;

            
            //传输cmd
            joy.OnPointerDown(eventData);
        }


    }


    public virtual void OnPointerUp(PointerEventData eventData)
    {
        isPointDown = false;
        Debug.Log("鼠标抬起" + eventData.position.x + "," + eventData.position.y);
        jostick.gameObject.SetActive(false);
        
        joy.OnPointerUp(eventData);
    }


    /// <summary>
    /// Leaving the area hides the joystick but, unlike OnPointerUp, does not forward a release to
    /// it.
    /// </summary>
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        isPointDown = false;
        Debug.Log("鼠标退出" + eventData.position.x + "," + eventData.position.y);
        jostick.gameObject.SetActive(false);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        isPointDown = false;
    }
    
    public virtual void OnDrag(PointerEventData eventData)
    {
        joy.OnDrag(eventData);

    }
}
