/*
 * Shows battle tutorial overlays chosen by numeric id. Dialog guides (101, 205, 207, 209, 210)
 * show a guide character, a panel and its first label; each tap on a full-screen collider advances
 * to the next label, and EventOnGuideEnd is raised after the last one. Touch guides (102, 103,
 * 104, 206, 208) show a character and a panel whose hand tween runs between two given positions,
 * with the collider turned off. labelList, currLabelIndex and currentGuideType are shared by both
 * kinds and reset by every Show and Hide, so each Show should be matched by the Hide of the same
 * kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导界面控制器
/// </summary>
public class UserGuideBattleUIController : UIControllerBase
{
    #region 内部接口

    /// <summary>
    /// 新手引导类型
    /// </summary>    
    public enum GuideType:int
    {
        /// <summary>
        /// Dialog guide whose labels advance on taps; this is the only type that
        /// OnTouchColliderClick acts on.
        /// </summary>
        Xiaoman,
        TouchGuide,
    };

    #endregion

    #region 属性

    /// <summary>
    /// Set by each Show method; it decides whether collider taps are handled.
    /// </summary>
    public GuideType currentGuideType
    {
        get;
        set;
    }
    /// <summary>
    /// Stored by ShowXiaomanGuide; nothing in this class reads it again.
    /// </summary>
    public int xiaomanId
    {
        get;
        set;
    }

    #endregion

    #region 事件

    /// <summary>
    /// Raised on a tap while the last label of a dialog guide is showing. It hides nothing, so each
    /// further tap raises it again.
    /// </summary>
    public event Action EventOnGuideEnd;

    #endregion

    #region AutoBind

    //战斗指引界面1
    [AutoBind("Root/BattleUserGuide1")]
    public GameObject userGuide01;
    /// <summary>
    /// These child paths are resolved from this object by the base class's BindFields; a path with
    /// nothing at it leaves the field null.
    /// </summary>
    [AutoBind("Root/BattleUserGuide1/BGRoot1")]
    public GameObject guide01BGRoot;
    [AutoBind("Root/BattleUserGuide1/LabelRoot/Label1")]
    public UILabel labelGuide011;
    [AutoBind("Root/BattleUserGuide1/LabelRoot/Label2")]
    public UILabel labelGuide012;
    [AutoBind("Root/BattleUserGuide1/LabelRoot/Label3")]
    public UILabel labelGuide013;
    [AutoBind("Root/BattleUserGuide1/LabelRoot/Label4")]
    public UILabel labelGuide014;

    //战斗指引界面2
    [AutoBind("Root/BattleUserGuide2")]
    public GameObject userGuide02;
    [AutoBind("Root/BattleUserGuide2/Hand1")]
    public GameObject guide02Hand;
    [AutoBind("Root/BattleUserGuide2/LabelRoot/Label1")]
    public UILabel labelGuide021;

    //战斗指引界面3
    [AutoBind("Root/BattleUserGuide3")]
    public GameObject userGuide03;
    [AutoBind("Root/BattleUserGuide3/Hand1")]
    public GameObject guide03Hand;
    [AutoBind("Root/BattleUserGuide3/LabelRoot/Label1")]
    public UILabel labelGuide031;

    //战斗指引界面4
    [AutoBind("Root/BattleUserGuide4")]
    public GameObject userGuide04;
    [AutoBind("Root/BattleUserGuide4/Hand1")]
    public GameObject guide04Hand;
    [AutoBind("Root/BattleUserGuide4/LabelRoot/Label1")]
    public UILabel labelGuide041;

    //战斗指引界面5
    [AutoBind("Root/BattleUserGuide5")]
    public GameObject userGuide05;
    [AutoBind("Root/BattleUserGuide5/ArrowRoot1")]
    public GameObject guide05ArrowRoot;
    [AutoBind("Root/BattleUserGuide5/LabelRoot/Label1")]
    public UILabel labelGuide051;
    [AutoBind("Root/BattleUserGuide5/LabelRoot/Label2")]
    public UILabel labelGuide052;
    [AutoBind("Root/BattleUserGuide5/LabelRoot/Label3")]
    public UILabel labelGuide053;

    //战斗指引界面6
    [AutoBind("Root/BattleUserGuide6")]
    public GameObject userGuide06;
    [AutoBind("Root/BattleUserGuide6/Hand1")]
    public GameObject guide06Hand;
    [AutoBind("Root/BattleUserGuide6/LabelRoot/Label1")]
    public UILabel labelGuide061;

    //战斗指引界面7
    [AutoBind("Root/BattleUserGuide7")]
    public GameObject userGuide07;
    [AutoBind("Root/BattleUserGuide7/ArrowRoot1")]
    public GameObject guide07ArrowRoot;
    [AutoBind("Root/BattleUserGuide7/LabelRoot/Label1")]
    public UILabel labelGuide071;
    [AutoBind("Root/BattleUserGuide7/LabelRoot/Label2")]
    public UILabel labelGuide072;
    [AutoBind("Root/BattleUserGuide7/LabelRoot/Label3")]
    public UILabel labelGuide073;

    //战斗指引界面8
    [AutoBind("Root/BattleUserGuide8")]
    public GameObject userGuide08;
    [AutoBind("Root/BattleUserGuide8/Hand1")]
    public GameObject guide08Hand;
    [AutoBind("Root/BattleUserGuide8/LabelRoot/Label1")]
    public UILabel labelGuide081;

    //战斗指引界面9
    [AutoBind("Root/BattleUserGuide9")]
    public GameObject userGuide09;
    [AutoBind("Root/BattleUserGuide9/ArrowRoot1")]
    public GameObject guide09ArrowRoot;
    [AutoBind("Root/BattleUserGuide9/LabelRoot/Label1")]
    public UILabel labelGuide091;

    //战斗指引界面10
    [AutoBind("Root/BattleUserGuide10")]
    public GameObject userGuide010;
    [AutoBind("Root/BattleUserGuide10/ArrowRoot1")]
    public GameObject guide10ArrowRoot;
    [AutoBind("Root/BattleUserGuide10/LabelRoot/Label1")]
    public UILabel labelGuide101;
    [AutoBind("Root/BattleUserGuide10/LabelRoot/Label2")]
    public UILabel labelGuide102;

    [AutoBind("Root/XiaomanRoot03")]
    public GameObject operationGuideGirlObj;
    [AutoBind("Root/XiaomanRoot04")]
    public GameObject dlgGuideGirlObj;
    [AutoBind("Root/TouchCollider")]
    public GameObject touchCollider;

    #endregion

    #region 成员

    /// <summary>
    /// Index into labelList of the single label currently shown.
    /// </summary>
    private int currLabelIndex;
    /// <summary>
    /// Labels of the active dialog guide, in display order; the list is empty after any Hide or
    /// after a touch guide is shown.
    /// </summary>
    private List<UILabel> labelList = new List<UILabel>();

    #endregion

    /// <summary>
    /// Removes the subscribers of EventOnGuideEnd; the collider listener added in Awake stays
    /// attached.
    /// </summary>
    public override void ClearContext()
    {
        EventOnGuideEnd = null;
    }

    public void ShowXiaomanGuide(int _xiaomanId, Vector3 _markPos)
    {
        // Clearing first drops any labels left over from a guide that was not hidden.
        labelList.Clear();
        currLabelIndex = 0;

        currentGuideType = GuideType.Xiaoman;
        NGUITools.SetActive(dlgGuideGirlObj, true);
        NGUITools.SetActive(touchCollider, true);
        xiaomanId = _xiaomanId;
        // Only these five ids fill labelList. Any other id leaves it empty, and the labelList[0]
        // access below then throws ArgumentOutOfRangeException after the character and collider
        // are already shown.
        switch (_xiaomanId)
        {
            case 101:
                NGUITools.SetActive(userGuide01, true, false);
                labelList.Add(labelGuide011);
                labelList.Add(labelGuide012);
                labelList.Add(labelGuide013);
                labelList.Add(labelGuide014);
                break;
            case 205:
                NGUITools.SetActive(userGuide05, true, false);
                labelList.Add(labelGuide051);
                labelList.Add(labelGuide052);
                labelList.Add(labelGuide053);
                TweenPosition tp05 = guide05ArrowRoot.GetComponent<TweenPosition>();
                // The arrow tween slides from 10 units left of the mark onto it, in the z = 0
                // plane. A mark at (200, 50, 7) gives from (190, 50, 0) to (200, 50, 0).
                tp05.from = new Vector3(_markPos.x - 10f, _markPos.y, 0);
                tp05.to = new Vector3(_markPos.x, _markPos.y, 0);
                break;
            case 207:
                NGUITools.SetActive(userGuide07, true, false);
                labelList.Add(labelGuide071);
                labelList.Add(labelGuide072);
                labelList.Add(labelGuide073);
                TweenPosition tp07 = guide07ArrowRoot.GetComponent<TweenPosition>();
                tp07.from = new Vector3(_markPos.x - 10f, _markPos.y, 0);
                tp07.to = new Vector3(_markPos.x, _markPos.y, 0);
                break;
            case 209:
                NGUITools.SetActive(userGuide09, true, false);
                labelList.Add(labelGuide091);
                TweenPosition tp09 = guide09ArrowRoot.GetComponent<TweenPosition>();
                tp09.from = new Vector3(_markPos.x - 10f, _markPos.y, 0);
                tp09.to = new Vector3(_markPos.x, _markPos.y, 0);
                break;
            // Guide 209 has one label and guide 210 has two; with a single label, the first tap
            // already raises EventOnGuideEnd.
            case 210:
                NGUITools.SetActive(userGuide010, true, false);
                labelList.Add(labelGuide101);
                labelList.Add(labelGuide102);
                TweenPosition tp010 = guide10ArrowRoot.GetComponent<TweenPosition>();
                tp010.from = new Vector3(_markPos.x - 10f, _markPos.y, 0);
                tp010.to = new Vector3(_markPos.x, _markPos.y, 0);
                break;
        }
        // Shows the first label and hides the rest, so exactly one label is visible.
        NGUITools.SetActive(labelList[0].gameObject, true);
        for (int i = 1; i < labelList.Count; i++)
        {
            NGUITools.SetActive(labelList[i].gameObject, false);
        }
    }
    public void HideXiaomanGuide()
    {
        // Needs a preceding ShowXiaomanGuide, because with an empty labelList this index throws.
        NGUITools.SetActive(labelList[currLabelIndex].gameObject, false);
        labelList.Clear();
        currLabelIndex = 0;

        NGUITools.SetActive(dlgGuideGirlObj, false);
        NGUITools.SetActive(touchCollider, false);
        // All five dialog panels are hidden whichever id was shown.
        NGUITools.SetActive(userGuide01.gameObject, false);
        NGUITools.SetActive(userGuide05.gameObject, false);
        NGUITools.SetActive(userGuide07.gameObject, false);
        NGUITools.SetActive(userGuide09.gameObject, false);
        NGUITools.SetActive(userGuide010.gameObject, false);
    }

    public void ShowTouchGuide(int _guideId, Vector3 _fromPos, Vector3 _endPos)
    {
        labelList.Clear();
        currLabelIndex = 0;

        currentGuideType = GuideType.TouchGuide;
        NGUITools.SetActive(operationGuideGirlObj, true);
        // The tap collider is turned off, since touch guides have no labels to advance.
        NGUITools.SetActive(touchCollider, false);
        switch (_guideId)
        {
            case 102:
                NGUITools.SetActive(userGuide02, true);
                TweenPosition tp02 = guide02Hand.GetComponent<TweenPosition>();
                // Hand tweens take the given positions unchanged, z included, whereas the dialog
                // arrows drop z.
                tp02.from = _fromPos;
                tp02.to = _endPos;
                break;
            case 103:
                NGUITools.SetActive(userGuide03, true);
                TweenPosition tp03 = guide03Hand.GetComponent<TweenPosition>();
                tp03.from = _fromPos;
                tp03.to = _endPos;
                break;
            // Guide 104 only shows its panel; no hand tween position is set for it.
            case 104:
                NGUITools.SetActive(userGuide04, true);
                break;
            case 206:
                NGUITools.SetActive(userGuide06, true);
                TweenPosition tp06 = guide06Hand.GetComponent<TweenPosition>();
                tp06.from = _fromPos;
                tp06.to = _endPos;
                break;
            case 208:
                NGUITools.SetActive(userGuide08, true);
                TweenPosition tp08 = guide08Hand.GetComponent<TweenPosition>();
                tp08.from = _fromPos;
                tp08.to = _endPos;
                break;
        }
    }
    /// <summary>
    /// Hides the character and all five touch panels; touchCollider is left as it is.
    /// </summary>
    public void HideTouchGuide()
    {
        labelList.Clear();
        currLabelIndex = 0;

        NGUITools.SetActive(operationGuideGirlObj, false);
        NGUITools.SetActive(userGuide02, false);
        NGUITools.SetActive(userGuide03, false);
        NGUITools.SetActive(userGuide04, false);
        NGUITools.SetActive(userGuide06, false);
        NGUITools.SetActive(userGuide08, false);
    }

    /// <summary>
    /// For a dialog guide with three labels, taps move currLabelIndex from 0 to 1 to 2. The third
    /// tap, at index 2 = Count - 1, raises EventOnGuideEnd instead. Touch guides ignore taps.
    /// </summary>
    public void OnTouchColliderClick(GameObject _obj)
    {
        if (currentGuideType == GuideType.Xiaoman)
        {
            if(currLabelIndex < labelList.Count-1)
            {
                NGUITools.SetActive(labelList[currLabelIndex].gameObject, false);
                currLabelIndex++;
                NGUITools.SetActive(labelList[currLabelIndex].gameObject, true);
            }
            else
            {
                if (EventOnGuideEnd != null)
                {
                    EventOnGuideEnd();
                }
            }
        }
    }

    void Awake()
    {
        // touchCollider must already be bound when Awake runs, because it is passed straight to
        // UIEventListener.Get.
        UIEventListener.Get(touchCollider).onClick += this.OnTouchColliderClick;
    }

    void Start()
    {

    }
}
