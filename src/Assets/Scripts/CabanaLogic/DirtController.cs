/*
 * Shows and saves the dirt on the current room's screen: a tinted background, corner spiderwebs
 * and scattered dirt images, which grow with the hours since the room was last cleaned. Load picks
 * the room's image list by container name and reloads the room's DirtRoomData from
 * PlayerController. It then restores the saved dirt and adds new webs and randomly placed elements
 * up to limits set by the elapsed time, recording each addition in that data. CleanElement and
 * CleanDirtBg remove dirt on tap, reset lastCleaned, grant one experience point and save, keeping
 * the visible images and the saved lists in step.
 */
using System;
using System.Collections.Generic;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class DirtController : MonoBehaviour {

    public Image spiderWebTopLeft;
    public Image spiderWebTopRight;
    public Image spiderWebBottomLeft;
    public Image spiderWebBottomRight;

    public Image dirtBg;

    public List<Image> dirtKitchenElements;
    public List<Image> dirtDinningroomElements;
    public List<Image> dirtBathroomElements;

    public DirtRoomData currentRoomData;

    /// <summary>
    /// Image list for the current room, chosen in Load. The bedroom gets an empty list, so nothing
    /// spawns there. For any other container name the previous value stays.
    /// </summary>
    private List<Image> dirtElements;

    public MainSceneController mainSceneController;

    public void Load() {
        GameObject _dirtZone = mainSceneController.GetCurrentRoom().gameObject.FindObject("DirtElementsZone");
        GameObject _room = mainSceneController.GetCurrentRoom().gameObject;

        // Every room's images are hidden first so nothing from the previously shown room stays
        // visible; LoadCurrentDirt then re-enables the saved ones.
        foreach (Image _dirtElement in dirtKitchenElements) _dirtElement.gameObject.SetActive(false);
        foreach (Image _dirtElement in dirtDinningroomElements) _dirtElement.gameObject.SetActive(false);
        foreach (Image _dirtElement in dirtBathroomElements) _dirtElement.gameObject.SetActive(false);

        spiderWebBottomLeft.gameObject.SetActive(false);
        spiderWebBottomRight.gameObject.SetActive(false);
        spiderWebTopLeft.gameObject.SetActive(false);
        spiderWebTopRight.gameObject.SetActive(false);


        if (_room.name == "BedroomContainer") {
            dirtElements = new List<Image>();
        }

        if (_room.name == "KitchenContainer") {
            dirtElements = dirtKitchenElements;
        }

        if (_room.name == "BathroomContainer") {
            dirtElements = dirtBathroomElements;
        }

        if (_room.name == "DinningroomContainer") {
            dirtElements = dirtDinningroomElements;
        }

        // RefreshRoom must run before LoadCurrentDirt and the time check below, because both read
        // currentRoomData.
        RefreshRoom();
        LoadCurrentDirt();

        // Elapsed time in hours. For example, cleaned 30 hours ago gives 30, which falls in the
        // 24–48 band: up to 2 elements, 2 webs and a fully opaque background.
        double _deltaTime = (DateTime.Now - currentRoomData.lastCleaned).TotalSeconds / 60 / 60;

        int _maxElementsInRoom = 0;
        int _maxSpiderWebElements = 0;

        // Under 6 hours nothing new is added, and the background is hidden even if LoadCurrentDirt
        // just showed it from percentageOfBgDirt.
        if (_deltaTime < 6) {
            dirtBg.gameObject.SetActive(false);
            return;
        }

        dirtBg.gameObject.SetActive(true);
        dirtBg.color = new Color(1, 1, 1, 0);

        if (_deltaTime > 6 && _deltaTime <= 12) {
            _maxSpiderWebElements = 1;
            dirtBg.color = new Color(1, 1, 1, 0.25f);
        }

        if (_deltaTime > 12 && _deltaTime <= 24) {
            _maxElementsInRoom = 1;
            _maxSpiderWebElements = 1;
            dirtBg.color = new Color(1, 1, 1, 0.5f);
        }

        if (_deltaTime > 24 && _deltaTime <= 48) {
            _maxElementsInRoom = 2;
            _maxSpiderWebElements = 2;
            dirtBg.color = new Color(1, 1, 1, 1);
        }

        if (_deltaTime > 48) {
            _maxElementsInRoom = 4;
            _maxSpiderWebElements = 2;
            dirtBg.color = new Color(1, 1, 1, 1);
        }

        // Same room entry in the same list that RefreshRoom searched, so additions below land in
        // the saved data.
        DirtRoomData _data = PlayerController.I.roomsDirtData.Find(x => x.room == currentRoomData.room);

        // Webs already saved count against the cap. For example, a cap of 2 with one saved web
        // leaves room for one more.
        _maxSpiderWebElements -= _data.spiderwebElements.Count;

        if (_maxSpiderWebElements > 0) {
            // Corners are tried in a fixed order: top-left, bottom-right, top-right, bottom-left.
            // A corner is added only when Find reports NONE for it, meaning it is not already
            // saved.
            if (_data.spiderwebElements.Find(x => x == SPIDERWEB_ELEMENT.TOP_LEFT) == SPIDERWEB_ELEMENT.NONE) {
                spiderWebTopLeft.gameObject.SetActive(true);
                _data.spiderwebElements.Add(SPIDERWEB_ELEMENT.TOP_LEFT);
                _maxSpiderWebElements--;
            }
        }

        if (_maxSpiderWebElements > 0) {
            if (_data.spiderwebElements.Find(x => x == SPIDERWEB_ELEMENT.BOTTOM_RIGHT) == SPIDERWEB_ELEMENT.NONE) {
                spiderWebBottomRight.gameObject.SetActive(true);
                _data.spiderwebElements.Add(SPIDERWEB_ELEMENT.BOTTOM_RIGHT);
                _maxSpiderWebElements--;
            }
        }

        if (_maxSpiderWebElements > 0) {
            if (_data.spiderwebElements.Find(x => x == SPIDERWEB_ELEMENT.TOP_RIGHT) == SPIDERWEB_ELEMENT.NONE) {
                spiderWebTopRight.gameObject.SetActive(true);
                _data.spiderwebElements.Add(SPIDERWEB_ELEMENT.TOP_RIGHT);
                _maxSpiderWebElements--;
            }
        }

        if (_maxSpiderWebElements > 0) {
            if (_data.spiderwebElements.Find(x => x == SPIDERWEB_ELEMENT.BOTTOM_LEFT) == SPIDERWEB_ELEMENT.NONE) {
                spiderWebBottomLeft.gameObject.SetActive(true);
                _data.spiderwebElements.Add(SPIDERWEB_ELEMENT.BOTTOM_LEFT);
                _maxSpiderWebElements--;
            }
        }

        // Includes the elements LoadCurrentDirt just restored, so the loop only tops up. For
        // example, a cap of 4 with 1 restored allows up to 3 new ones.
        int _currentElements = CurrentElementsCount();

        for (int i = 0; i < _maxElementsInRoom - _currentElements; i++) {
            // Recomputed on every pass because the previous pass activated one; the loop stops
            // early once every image is shown.
            List<Image> _inactiveElementsInRoom = dirtElements.FindAll(x => !x.gameObject.activeInHierarchy);

            if (_inactiveElementsInRoom.Count == 0) break;

            int _randomElementIndex = UnityEngine.Random.Range(0, _inactiveElementsInRoom.Count);

            _inactiveElementsInRoom[_randomElementIndex].gameObject.SetActive(true);

            int _maxBucles = 0;
            Vector3 _position;

            // Up to 100 tries to find a point at least 50 units from other active elements; after
            // that the last point is used anyway.
            do {
                _maxBucles++;
                _position = Util.RandomPointInRect(_dirtZone.GetComponent<RectTransform>().position, _dirtZone.GetComponent<RectTransform>().rect.size);
            } while (ElementIsTooNear(_position) && _maxBucles < 100);

            _inactiveElementsInRoom[_randomElementIndex].GetComponent<RectTransform>().position = _position;
            SetZ(_inactiveElementsInRoom[_randomElementIndex]);

            DirtElement _newDirt = new DirtElement();
            // The image's GameObject name must equal a DIRT_ELEMENT member name, or Enum.Parse
            // throws. LoadCurrentDirt and CleanElement rely on the same name mapping.
            _newDirt.dirtElement = (DIRT_ELEMENT)Enum.Parse(typeof(DIRT_ELEMENT), _inactiveElementsInRoom[_randomElementIndex].gameObject.name);
            _newDirt.position = _position;

            _data.dirtElements.Add(_newDirt);
        }
    }

    private int CurrentElementsCount() {
        return dirtElements.FindAll(x => x.gameObject.activeInHierarchy == true).Count;
    }

    /// <summary>
    /// Rebuilds the visible state from saved data. Each saved element needs an image with a
    /// matching name in dirtElements, because the Find result is used without a check.
    /// </summary>
    public void LoadCurrentDirt() {

        if (currentRoomData.percentageOfBgDirt > 0) {
            dirtBg.gameObject.SetActive(true);
            // The stored fraction is used directly as alpha, so it is expected within 0 to 1.
            dirtBg.color = new Color(1, 1, 1, currentRoomData.percentageOfBgDirt);
        }

        foreach (DirtElement _element in currentRoomData.dirtElements) {
            Image _img = dirtElements.Find(x => x.name == _element.dirtElement.ToString());
            _img.transform.position = _element.position;
            _img.gameObject.SetActive(true);
        }

        foreach (SPIDERWEB_ELEMENT _element in currentRoomData.spiderwebElements) {
            switch (_element) {
                case SPIDERWEB_ELEMENT.BOTTOM_LEFT:
                    spiderWebBottomLeft.gameObject.SetActive(true);
                    break;
                case SPIDERWEB_ELEMENT.BOTTOM_RIGHT:
                    spiderWebBottomRight.gameObject.SetActive(true);
                    break;
                case SPIDERWEB_ELEMENT.TOP_LEFT:
                    spiderWebTopLeft.gameObject.SetActive(true);
                    break;
                case SPIDERWEB_ELEMENT.TOP_RIGHT:
                    spiderWebTopRight.gameObject.SetActive(true);
                    break;
            }
        }
    }

    public void RefreshRoom() {
        // Yields null when no saved entry matches the player's current room.
        currentRoomData = PlayerController.I.roomsDirtData.Find(x => x.room == PlayerController.I.status.currentRoom);
    }

    public void CleanElement(GameObject element) {

        if ((DIRT_ELEMENT)Enum.Parse(typeof(DIRT_ELEMENT), element.name) == DIRT_ELEMENT.PAPER1 || (DIRT_ELEMENT)Enum.Parse(typeof(DIRT_ELEMENT), element.name) == DIRT_ELEMENT.PAPER2) {
            SoundManager.I.PlaySound(AudioController.I.sfxUICollectPaper, 1, UnityEngine.Random.Range(.9f, 1.1f));
        } else {
            SoundManager.I.PlaySound(AudioController.I.sfxUICollectGarbage, 1, UnityEngine.Random.Range(.9f, 1.1f));
        }

        // Matches by element type. Since each type maps to one image name, this finds the entry
        // recorded for the tapped image.
        DirtElement _element = currentRoomData.dirtElements.Find(x => x.dirtElement == (DIRT_ELEMENT)Enum.Parse(typeof(DIRT_ELEMENT), element.name));

        // Restarts the clock, so the next Load sees an elapsed time near zero and adds nothing.
        currentRoomData.lastCleaned = DateTime.Now;


        currentRoomData.dirtElements.Remove(_element);
        element.gameObject.SetActive(false);
        PlayerController.I.AddExp(1);

        GC.I().Save();
    }

    /// <summary>
    /// Clears only the background and the webs. Saved dirt elements stay until each is tapped
    /// through CleanElement.
    /// </summary>
    public void CleanDirtBg() {
        SoundManager.I.PlaySound(AudioController.I.sfxUICollectGarbage, 1, UnityEngine.Random.Range(.9f, 1.1f));

        currentRoomData.lastCleaned = DateTime.Now;

        currentRoomData.spiderwebElements.Clear();
        currentRoomData.percentageOfBgDirt = 0;

        dirtBg.gameObject.SetActive(false);

        spiderWebBottomLeft.gameObject.SetActive(false);
        spiderWebTopLeft.gameObject.SetActive(false);
        spiderWebBottomRight.gameObject.SetActive(false);
        spiderWebTopRight.gameObject.SetActive(false);

        PlayerController.I.AddExp(1);

        GC.I().Save();
    }

    /// <summary>
    /// Compares 2D distance only, ignoring z. An image sitting exactly at the candidate point is
    /// skipped rather than counted as too near.
    /// </summary>
    private bool ElementIsTooNear(Vector3 a) {
        foreach (Image b in dirtElements)
            if (b.gameObject.activeInHierarchy && b.transform.position != a && Vector2.Distance(a, b.transform.position) < 50) return true;

        return false;
    }

    /// <summary>
    /// Derives draw order from height, with ZSeparator's y as the threshold. Above it the order
    /// rises with y; below it the order is the negated y. For example, with the separator at 300,
    /// an image at y 420 gets 420 and one at y 200 gets -200, with fractions truncated by the cast.
    /// </summary>
    private void SetZ(Image img) {
        int _zth = (int)mainSceneController.GetCurrentRoom().gameObject.FindObject("ZSeparator").GetComponent<RectTransform>().position.y;
        if (img.GetComponent<RectTransform>().position.y > _zth) {
            img.GetComponent<Canvas>().sortingOrder = (int)img.transform.position.y;
        } else {
            img.GetComponent<Canvas>().sortingOrder = -(int)img.transform.position.y;
        }
    }
}
