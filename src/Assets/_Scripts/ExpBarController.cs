/*
 * Animates a player level label and progress bar, growing the shown experience toward the player's
 * live total in small steps. Start copies the player's level and exp into a local PlayerData, then
 * UpdateBar runs every 0.1 s, moves that copy closer to PlayerController.I.Exp and calls
 * RefreshData to redraw. While the bar is growing, a glow and a multiplier indicator pulse; once
 * growth stops for timeToHide seconds they fade out. SetCustomData turns autoRefresh off so the
 * ticks stop touching the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExpBarController : MonoBehaviour
{
  public Text levelValue;
  public Image filledBar;
  public Image expBarGlow;
  public Text expMultiplierLabel;
  public Image expMultiplierIndicator;
  bool autoRefresh = true;
  bool growing;
  double timeToHide = 0;
  /// <summary>
  /// Set while the fade-out runs, so a new gain cannot restart the glow until the hide finishes.
  /// </summary>
  bool isHidding = false;
  int currentLevelValue = 0;
  /// <summary>
  /// Starting at -1 makes the first RefreshData always draw the bar.
  /// </summary>
  int totalExpValue = -1;
  PlayerData playerData;

  public void SetCustomData(int level, int exp)
  {
    playerData = new PlayerData();
    playerData.level = level;
    playerData.exp = exp;
    // With autoRefresh off, UpdateBar skips all work, leaving the given values on screen.
    autoRefresh = false;
    RefreshData();
  }

  void Start()
  {
    playerData = new PlayerData();
    playerData.level = PlayerController.I.Level;
    playerData.exp = PlayerController.I.Exp;
    expMultiplierLabel.text = PlayerController.I.status.ExpMultiplier.ToString("#.0") + "x";
    InvokeRepeating("UpdateBar", 0, 0.1f);
  }

  void UpdateBar()
  {
    int diff = PlayerController.I.Exp - playerData.exp;

    if (autoRefresh == true && playerData != null)
    {
      if (diff > 0)
      {
        // Each tick closes a tenth of the gap, at least 1 and at most 100: a gap of 250 adds 25, a
        // gap of 5 adds 1.
        playerData.exp += Mathf.Clamp(diff / 10, 1, 100);
        if (!growing && !isHidding)
        {
          // Bigger gains keep the effects longer: a gap of 100 gives 2 s, a gap of 9 gives 0.6,
          // raised to 1.2 s.
          timeToHide = Mathf.Clamp(Mathf.Sqrt(diff) / 5, 1.2f, 2);
          growing = true;
          expBarGlow.gameObject.SetActive(true);
          expBarGlow.color = new Color(1, 1, 1, 0);
          expBarGlow.DOFade(1, 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
          expMultiplierIndicator.gameObject.SetActive(true);
          expMultiplierIndicator.GetComponent<CanvasGroup>().alpha = 0;
          expMultiplierIndicator.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
          expMultiplierIndicator.transform.DOLocalMoveY(-15, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
      }
      else
      {
        // Counts down 0.1 s per tick without growth, matching the repeat rate.
        timeToHide -= 0.1f;
        if (timeToHide < 0 && growing)
        {
          growing = false;
          isHidding = true;
          // The glow loops forever, so it must be killed before fading out.
          expBarGlow.DOKill();
          expBarGlow.DOFade(0, 0.3f).OnComplete(() => expBarGlow.gameObject.SetActive(false));
          expMultiplierIndicator.transform.DOKill();
          expMultiplierIndicator.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
          {
            expMultiplierIndicator.gameObject.SetActive(false);
            // Puts the indicator back where its bobbing tween moved it from.
            expMultiplierIndicator.GetComponent<RectTransform>().localPosition = new Vector2(85, -20);
            isHidding = false;
          });
        }
      }

      playerData.level = PlayerController.I.Level;
      RefreshData();
    }
  }

  private void RefreshData()
  {
    //Set level
    if (currentLevelValue != playerData.level)
    {
      currentLevelValue = playerData.level;
      levelValue.text = currentLevelValue.ToString();
    }
    //Set bar
    if (totalExpValue != playerData.exp)
    {
      totalExpValue = playerData.exp;
      // Uses the data of the next level, so the fill runs from that level's start exp to its total
      // exp.
      float levelStartExp = PlayerController.I.GetLevelData(playerData.level + 1).startExpForLevel;
      float levelTotalExp = PlayerController.I.GetLevelData(playerData.level + 1).totalExpForLevel;
      float fillMaxValue = 1;
      float fillMinValue = 0;
      // The result is the fraction of the level done: start 100, total 300 and exp 200 give 0.5.
      float fillNewValue = (fillMaxValue - fillMinValue) * (playerData.exp - levelStartExp) / (levelTotalExp - levelStartExp) + fillMinValue;
      filledBar.fillAmount = fillNewValue;
    }
  }

  public class PlayerData
  {
    public int level;
    public int exp;
  }

}
