/*
 * Declares an empty class that adds nothing to GameObjectTranslator.
 */
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TC : GameObjectTranslator
{
 
}
