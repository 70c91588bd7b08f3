/*
 * Data objects describing a modal panel: its texts, icon, up to three buttons, callbacks and
 * display flags. Buttons default to green; hideOnClick and autoSFX default to true.
 */
using UnityEngine;
using UnityEngine.UI;

#region Data

public class EventButtonDetails
{
  public string buttonTitle;
  public Sprite buttonLeftIcon;
  public UnityEngine.Events.UnityAction action;
  /// <summary>
  /// Unlike action, this callback receives a string argument.
  /// </summary>
  public UnityEngine.Events.UnityAction<string> actionWithInputValue;
  public BUTTON_COLOR buttonColor = BUTTON_COLOR.GREEN;
}

public class ModalPanelDetails
{
  public string title;
  public string question;
  public Sprite iconImage;
  public EventButtonDetails button1Details;
  public EventButtonDetails button2Details;
  public EventButtonDetails button3Details;
  public UnityEngine.Events.UnityAction closeButtonAction;
  public UnityEngine.Events.UnityAction onShowPanelComplete;
  public bool showInput;
  public string placeholderText;
  public bool hideCloseButton;
  public bool hideOnClick = true;
  public bool autoSFX = true;
}

#endregion
