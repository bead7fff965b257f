/*
 * Gives in-game menu buttons press feedback and dispatches actions by the object's name. A press
 * tints Back for HomeBtn/ResumeBtn, or dims the sprite's alpha to 153 for other buttons. Moving
 * off or back on while held toggles that look, and release restores it. Actions fire only when
 * release lands on a collider with this same name, and CmnMng.processFlag blocks everything except
 * the restore.
 */
using UnityEngine;

public class GmMenu : MonoBehaviour {
  public GmMng manage;
  public GameObject InstObj;
  public SpriteRenderer Back;
  private Color32 color;
  /// <summary>
  /// Set on press and cleared on release; exit and enter restyle only while it is set.
  /// </summary>
  private bool clickFlag = false;

  void Awake(){
    color = this.gameObject.GetComponent<SpriteRenderer>().color;
  }

  // タップしたとき
  void OnMouseDown()
  {
    if (!clickFlag && !CmnMng.processFlag){
      clickFlag = true;
      if (this.name == "HomeBtn" || this.name == "ResumeBtn") {
        Back.color = UiMng.btnColor[1];
      }else{
        color.a = 153;
        this.gameObject.GetComponent<SpriteRenderer>().color = color;
      }
    }
  }

  // スライドまたはタップを外したとき
  void OnMouseExit()
  {
    if (clickFlag && !CmnMng.processFlag){
      if (this.name == "HomeBtn" || this.name == "ResumeBtn") {
        Back.color = UiMng.btnColor[0];
      }else{
        color.a = 255;
        this.gameObject.GetComponent<SpriteRenderer>().color = color;
      }
    }
  }

  // スライドしたとき
  void OnMouseEnter()
  {
    if (clickFlag && !CmnMng.processFlag){
      if (this.name == "HomeBtn" || this.name == "ResumeBtn") {
        Back.color = UiMng.btnColor[1];
      }else{
        color.a = 153;
        this.gameObject.GetComponent<SpriteRenderer>().color = color;
      }
    }
  }

  // スワイプを終了した時
  void OnMouseUp()
  {
    // Hit-testing the release point means a drag that ends on another object triggers nothing.
    CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
    // Reset runs regardless of processFlag, so a button never stays dimmed.
    clickFlag = false;
    if (this.name == "HomeBtn" || this.name == "ResumeBtn") {
      Back.color = UiMng.btnColor[0];
    }else{
      color.a = 255;
      this.gameObject.GetComponent<SpriteRenderer>().color = color;
    }

    if (!CmnMng.processFlag && CmnMng.collider2d != null && CmnMng.collider2d.name == this.name){
      if (this.name == "PauseBtn"){
        manage.PauseStart();
      }

      if (this.name.IndexOf("ItemBtn") != -1){
        // For example, "ItemBtn2" gives 2 and goes to manage, while "ItemBtn4" gives 4 and goes to
        // GmMngFls; a non-numeric suffix makes int.Parse throw.
        int type = int.Parse(this.name.Replace("ItemBtn", ""));
        // オブジェクトごとのアイテム処理
        if (type < 3){
          manage.ItemUse(type);
        }else{
          InstObj.GetComponent<GmMngFls>().ItemUse(type);
        }
      }

      if (this.name == "HomeBtn"){
        // GetInt returns 0 for a missing key, so sound also plays before the setting is saved.
        if (PlayerPrefs.GetInt("setSoundFlag") == 0){
          SoundMng.clickEffect.Play();
        }
        manage.PauseHome();
      }
      if (this.name == "ResumeBtn"){
        if (PlayerPrefs.GetInt("setSoundFlag") == 0){
          SoundMng.clickEffect.Play();
        }
        manage.PauseResume();
      }

    }
  }

}
