/*
 * Keeps four player status meters (happiness, hunger, energy, hygiene) in step with the
 * PlayerController singleton by polling it four times a second. For each stat it sets the green
 * bar's fill from the current value. A fixed threshold of 500 then decides whether the green bar
 * with the normal icon is shown, or the red bar with the flat icon. Nothing pushes changes here,
 * so the display can trail a stat change by up to a quarter second.
 */
using UnityEngine;
using EazyTools.SoundManager;
using UnityEngine.UI;

public class StatusBarsController : MonoBehaviour
{       
    //Status bars
    public Image happinessGreenBar;
    public Image happinessRedBar;
    public Image happinessIcon;
    public Image happinessIconFlat;
    public Image hungerGreenBar;
    public Image hungerRedBar;
    public Image hungerIcon;
    public Image hungerIconFlat;
    public Image energyGreenBar;
    public Image energyRedBar;
    public Image energyIcon;
    public Image energyIconFlat;
    public Image hygieneGreenBar;
    public Image hygieneRedBar;
    public Image hygieneIcon;
    public Image hygieneIconFlat;
    public Button buttonLight;
    
    public Button buttonEnergy;
   
    // Start is called before the first frame update
    void Start()
    {
        // RefreshStatusBars is called by name, so renaming it without changing this string
        // silently stops the refresh. The first call happens immediately and then every 0.25 s.
        InvokeRepeating("RefreshStatusBars", 0f, 0.25f);
    }

    private void RefreshStatusBars()
    {
        // Each formula reduces to (value - 1) / MAX_STATUS_VALUE. A value equal to the maximum
        // fills to just under 1 and a value of 1 gives 0. A value of 0 gives a small negative
        // number, which Image clamps to 0.
        happinessGreenBar.GetComponent<Image>().fillAmount = 1f - ((PlayerController.MAX_STATUS_VALUE - (float)Singleton<PlayerController>.I.status.Happiness +1)/PlayerController.MAX_STATUS_VALUE);
        hungerGreenBar.GetComponent<Image>().fillAmount = 1f - ((PlayerController.MAX_STATUS_VALUE - (float)Singleton<PlayerController>.I.status.Hunger +1 )/PlayerController.MAX_STATUS_VALUE);
        energyGreenBar.GetComponent<Image>().fillAmount = 1f - ((PlayerController.MAX_STATUS_VALUE - (float)Singleton<PlayerController>.I.status.Energy +1)/PlayerController.MAX_STATUS_VALUE);
        hygieneGreenBar.GetComponent<Image>().fillAmount = 1f - ((PlayerController.MAX_STATUS_VALUE - (float)Singleton<PlayerController>.I.status.Hygiene +1)/PlayerController.MAX_STATUS_VALUE);

        // Exactly 500 still shows the green state; only values below 500 switch to red. Only the
        // green bar's fill is set here, and the red bar's fill is left as it is.
        if (Singleton<PlayerController>.I.status.Happiness < 500)
        {
            happinessRedBar.gameObject.SetActive(true);
            happinessGreenBar.gameObject.SetActive(false);
            happinessIcon.gameObject.SetActive(false);
            happinessIconFlat.gameObject.SetActive(true);
        }else{
            happinessRedBar.gameObject.SetActive(false);
            happinessGreenBar.gameObject.SetActive(true);
            happinessIcon.gameObject.SetActive(true);
            happinessIconFlat.gameObject.SetActive(false);
        }  

        // Same threshold and image swap as happiness, applied to hunger.
        if (Singleton<PlayerController>.I.status.Hunger < 500)
        {
            hungerRedBar.gameObject.SetActive(true);
            hungerGreenBar.gameObject.SetActive(false);
            hungerIcon.gameObject.SetActive(false);
            hungerIconFlat.gameObject.SetActive(true);
        }else{
            hungerRedBar.gameObject.SetActive(false);
            hungerGreenBar.gameObject.SetActive(true);
            hungerIcon.gameObject.SetActive(true);
            hungerIconFlat.gameObject.SetActive(false);
        }  

        if (Singleton<PlayerController>.I.status.Energy < 500)
        {
            energyRedBar.gameObject.SetActive(true);
            energyGreenBar.gameObject.SetActive(false);
            energyIcon.gameObject.SetActive(false);
            energyIconFlat.gameObject.SetActive(true);
        }else{
            energyRedBar.gameObject.SetActive(false);
            energyGreenBar.gameObject.SetActive(true);
            energyIcon.gameObject.SetActive(true);
            energyIconFlat.gameObject.SetActive(false);
        }  

        // Same rule again for hygiene; the four blocks differ only in which stat and which images
        // they use.
        if (Singleton<PlayerController>.I.status.Hygiene < 500)
        {
            hygieneRedBar.gameObject.SetActive(true);
            hygieneGreenBar.gameObject.SetActive(false);
            hygieneIcon.gameObject.SetActive(false);
            hygieneIconFlat.gameObject.SetActive(true);
        }else{
            hygieneRedBar.gameObject.SetActive(false);
            hygieneGreenBar.gameObject.SetActive(true);
            hygieneIcon.gameObject.SetActive(true);
            hygieneIconFlat.gameObject.SetActive(false);
        }              
    }
}
