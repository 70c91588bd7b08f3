/*
 * Runs the car minigame's scrolling road and its engine audio. The road scrolls through an endless
 * tween on its material offset, and that tween's timeScale acts as the board speed. BoardStart
 * ramps the speed up from zero before the first wave, IncreaseGlobalVelocity raises it together
 * with traffic and motor pitch, and GetRelativeRoadDuration turns distances into seconds at that
 * speed. A DOTween sequence hands off from an engine-start clip to a looping motor clip, and the
 * manager pauses, resumes and completes that sequence. Update eases Time.timeScale down while
 * Space is held.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;

public class CarBoardGameController : MonoBehaviour
{
    public GameObject roadBackground;
    private float backHeight;

    public Tween backgroundMovement;
    private CarMiniGameManager carMiniGameManager;
    private PlayerCarMovement playerCarMovement;
    private WaveGeneratorController waveGeneratorController;

    /// <summary>
    /// Times the hand-off from the start clip to the motor loop; its id is this controller, which
    /// the manager uses to pause it and StopCarEngineSequence uses to complete it.
    /// </summary>
    public Sequence carEngineSequence;

    [HideInInspector]
    public Audio motorSound, initialEngineSound;
    [HideInInspector]
    public float pitchValue;

    public SpriteRenderer r; 
    private float slowTimeDelay = 0.4f;
    private float curTimeScale = 1f;
    private void Start()
    {
        carMiniGameManager = FindObjectOfType<CarMiniGameManager>();
        playerCarMovement = FindObjectOfType<PlayerCarMovement>();
        waveGeneratorController = FindObjectOfType<WaveGeneratorController>();
        backHeight = Camera.main.orthographicSize * 2;
    }

    public void BoardStart()
    {
        //Leemos el mínijuego y obtenemos la dificultad actual.
        float accelerationPending = 0;
        // Adds accelerationPerLevel once per level above the first: difficulty 3 at 0.2 per level
        // gives 0.4, and difficulty 1 or lower gives 0.
        for (int i = 1; i < waveGeneratorController.currentDifficulty; i++)
        {
            accelerationPending += waveGeneratorController.accelerationPerLevel;
        }

        Renderer render = roadBackground.GetComponent<Renderer>();
        backgroundMovement = render.material.DOOffset(Vector3.up, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        float initialTimeScale = backgroundMovement.timeScale;
        // Starts frozen and ramps timeScale over 2 s to its initial value plus the bonus, e.g. 1 +
        // 0.4 = 1.4; the first wave and the smoke wait for the ramp to end.
        backgroundMovement.timeScale = 0;
        backgroundMovement.DOTimeScale(initialTimeScale + accelerationPending, 2f).OnComplete(() =>
        {
            waveGeneratorController.GenereateWave();
            playerCarMovement.EnableSmoke(true);
        });

        StartCarEngineSequence(0);
    }

    /// <summary>
    /// Completing with callbacks fires the pending hand-off callback, which may start the motor
    /// loop if the game is still Playing; the stops run after that so neither clip keeps sounding.
    /// </summary>
    public void StopCarEngineSequence()
    {
        if (carEngineSequence != null)
        {
            if (!carEngineSequence.IsComplete())
            {
                DOTween.Complete(carEngineSequence.id, true);

                if (motorSound != null && motorSound.audioSource != null)
                {
                    motorSound.Stop();
                }
                if (initialEngineSound != null && initialEngineSound.audioSource != null)
                {
                    initialEngineSound.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Occasion 0 starts the engine (start clip, then loop), 1 restarts the loop after a continue,
    /// and 2 resumes after a pause; every value but 2 replaces carEngineSequence with a new
    /// sequence.
    /// </summary>
    public void StartCarEngineSequence(int occasion)
    {
        if (occasion != 2)
        {
            carEngineSequence = DOTween.Sequence().SetId(this);
        }
        if (occasion == 0)
        {
            motorSound = null;
            int idFx = SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarEngineStart, 0.8f, 1f, false, 0);
            initialEngineSound = SoundManager.GetSoundAudio(idFx);
            // The loop starts 0.05 s before the start clip ends (1.95 s for a 2 s clip), and only
            // while Playing with a last state other than Continue.
            carEngineSequence.AppendInterval(initialEngineSound.audioSource.clip.length - 0.05f).AppendCallback(() =>
            {
                if (carMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing && carMiniGameManager.lastState != MiniGameState.Continue)
                {
                    initialEngineSound = null;
                    int idFx1 = SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarEngine, 0.4f, 1f, false, 0);
                    motorSound = SoundManager.GetSoundAudio(idFx1);
                    motorSound.audioSource.loop = true;

                }
            });
            carEngineSequence.OnComplete(() =>
            {
                carEngineSequence.Kill();
            });
        }
        else if (occasion == 1)
        {
            int idFx = SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarEngine, 0.4f, 1f, false, 0);
            motorSound = SoundManager.GetSoundAudio(idFx);
            motorSound.audioSource.loop = true;
            motorSound.audioSource.DOPitch(pitchValue, 1f);
        }
        else if (occasion == 2)
        {
            // While the sequence lives, a paused motor loop is resumed first, else a paused start
            // clip, and the sequence resumes only alongside one of them.
            if (carEngineSequence.IsActive())
            {
                if (motorSound != null && motorSound.audioSource != null && motorSound.paused)
                {
                    Debug.Log("Reanudamos la secuencia y motorSound");
                    motorSound.Resume();
                    DOTween.Play(carEngineSequence.id);
                }
                else if (initialEngineSound != null && initialEngineSound.audioSource != null && initialEngineSound.paused)
                {
                    Debug.Log("Reanudamos la secuencia y initialEngineSound");
                    initialEngineSound.Resume();
                    DOTween.Play(carEngineSequence.id);
                }
            }
            else
            {
                if (motorSound != null && motorSound.audioSource != null)
                {
                    if (motorSound.paused)
                    {
                        Debug.Log("Reanudamos motorSound");
                        motorSound.Resume();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Treats the road as moving backHeight world units per 2 s at timeScale 1, so seconds = 2 ×
    /// distance / backHeight / timeScale; distance 5, backHeight 10 and timeScale 1.25 give 0.8 s.
    /// </summary>
    public float GetRelativeRoadDuration(float distance)
    {
        float roadDistance = 2 * distance / backHeight;
        float relativeDuration = roadDistance / backgroundMovement.timeScale;
        return relativeDuration;
    }

    public void BoardContinue()
    {
        StartCarEngineSequence(1);
        backgroundMovement.Play();
        waveGeneratorController.GenereateWave();
    }

    public void BoardEnd()
    {
        RoadElement[] elems = FindObjectsOfType<RoadElement>();
        foreach (RoadElement elem in elems)
        {
            Destroy(elem.gameObject);
        }
        backgroundMovement.Pause();
    }

    /// <summary>
    /// Adds amount to the timeScale of each moving RoadElement except crashed cars, and to the
    /// road's, each over 0.5 s, so traffic speeds up with the road.
    /// </summary>
    public void IncreaseGlobalVelocity(float amount)
    {
        //Se aumenta la velocidad de los coches generados
        RoadElement[] elems = FindObjectsOfType<RoadElement>();
        foreach (RoadElement elem in elems)
        {
            Tween elemMovement = elem.movement;
            Car car = elem.GetComponent<Car>();
            if (elemMovement != null)
            {
                if (car != null)
                {
                    if (car.crashed)
                    {
                        continue;
                    }
                }
                elemMovement.DOTimeScale(elemMovement.timeScale + amount, .5f);
            }
        }

        backgroundMovement.DOTimeScale(backgroundMovement.timeScale + amount, .5f);

        if (motorSound != null)
        {
            // Steps 0.05 up from the current pitch and tweens to that value clamped to 1–2 over 2
            // s; at pitch 2.0 it stores 2.05 but tweens to 2.
            pitchValue = motorSound.audioSource.pitch + 0.05f;
            motorSound.audioSource.DOPitch(Mathf.Clamp(pitchValue, 1f, 2f), 2f);
        }
    }

    private void Update()
    {
        Debug.Log(carMiniGameManager.GetCurrentMiniGameState());
        if (carMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing)
        {
            return;
        }
        // New tweens start every playing frame: holding Space fades r to 0.1 alpha and eases
        // curTimeScale to 0.4, and releasing eases them back to 0 and 1.
        if (Input.GetKey(KeyCode.Space))
        {
            r.DOFade(0.1f, slowTimeDelay);
            DOTween.To(() => curTimeScale, x => curTimeScale = x, 0.4f, slowTimeDelay).SetEase(Ease.OutQuad);
        } else
        {
            r.DOFade(0f, slowTimeDelay);
            DOTween.To(() => curTimeScale, x => curTimeScale = x, 1f, slowTimeDelay).SetEase(Ease.OutQuad);
        }

        Time.timeScale = curTimeScale;
    }

}
