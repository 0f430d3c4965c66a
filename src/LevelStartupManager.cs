/*
 * Prepares a level scene from the static GameMode choice: it teleports the players to that level's
 * spawn and gives the intro camera top Cinemachine priority. CinematicTransition then fades in
 * from black, waits, and hands priority to the level's camera. While that sequence runs,
 * isTransitioning blocks the level-1 interaction in Update. In level 1, pressing E within
 * interactDistance of doorPoint calls ToggleDoorDetail. That call locks or unlocks player1, hides
 * or shows its visuals, and starts MoveCinemachineCamera to slide camLevel1 to cameraDetailSpot or
 * back to the pose saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Cinemachine;
using System.Collections;

public class LevelStartupManager : MonoBehaviour
{
    [Header("UI Stmívání")]
    public Image blackFadeImage;
    public float fadeSpeed = 2f;
    public float waitBeforeFly = 0.5f;
    public float interactDistance = 3f;
    public float cameraMoveSpeed = 4f;

    [Header("Hráči")]
    public Transform player1;
    public Transform player2;

    [Header("Startovní body")]
    public Transform spawnLevel1;
    public Transform spawnLevel2;
    public Transform spawnLevel3;

    [Header("Kamery Levelů")]
    public CinemachineCamera camLevel1;
    public CinemachineCamera camLevel2;
    public CinemachineCamera camLevel3;
    [Header("Úvodní Kamera (v oblacích)")]
    public CinemachineCamera introCamera;

    [Header("INTERAKCE LEVEL 1")]
    public Transform doorPoint;
    public Transform cameraDetailSpot;
    public GameObject pressEPrompt;
    public GameObject player1Visuals;  // Hráček zmizí při hledání oltáře

    /// <summary>
    /// Flipped on every accepted E press. True means camLevel1 is at or moving toward the detail
    /// spot and player1 is locked and hidden.
    /// </summary>
    private bool isViewingDetail = false;
    private bool isTransitioning = false;
    /// <summary>
    /// Captured once in Start from camLevel1 and used as the return target when the detail view is
    /// closed.
    /// </summary>
    private Vector3 originalCamPos;
    private Quaternion originalCamRot;

    public AudioClip buttonPressSound;  // Zvuk při stisknutí E

    /// <summary>
    /// Overwritten in Start by GameMode.targetLevel. Only the value 1 enables the door interaction
    /// in Update.
    /// </summary>
    private int currentLevel = 1;

    void Start()
    {
        // Kurzor musíme v level scéně skrýt a zamknout.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        currentLevel = GameMode.targetLevel;
        Transform targetSpawn = spawnLevel1;
        CinemachineCamera targetCam = camLevel1;

        // Any value other than 2 or 3, including out-of-range numbers, falls back to level 1's
        // spawn and camera.
        if (currentLevel == 2) { targetSpawn = spawnLevel2; targetCam = camLevel2; }
        else if (currentLevel == 3) { targetSpawn = spawnLevel3; targetCam = camLevel3; }

        TeleportPlayer(player1, targetSpawn.position);
        if (player2 != null) TeleportPlayer(player2, targetSpawn.position + new Vector3(1.5f, 0, 0));

        // 100 outranks the 10 given to every level camera, so the intro camera is live first.
        // CinematicTransition later drops it to 0 and lifts the target camera to 50.
        introCamera.Priority = 100;
        if (camLevel1 != null) camLevel1.Priority = 10;
        if (camLevel2 != null) camLevel2.Priority = 10;
        if (camLevel3 != null) camLevel3.Priority = 10;

        if (pressEPrompt != null) pressEPrompt.SetActive(false);

        // StartCoroutine runs the coroutine up to its first yield immediately, so isTransitioning
        // is already true before the first Update.
        StartCoroutine(CinematicTransition(targetCam));

        // Uložíme si původní pozici kamery na Levelu 1
        if (camLevel1 != null)
        {
            // The camera pose read here becomes the point MoveCinemachineCamera returns to after
            // the detail view.
            originalCamPos = camLevel1.transform.position;
            originalCamRot = camLevel1.transform.rotation;
        }
    }

    void Update()
    {
        // Otevření oltáře v první místnosti (Detail)
        if (currentLevel == 1 && doorPoint != null && !isTransitioning)
        {
            // Only player1 is measured, so player2 standing at the door does not trigger the
            // prompt.
            float distance = Vector3.Distance(player1.position, doorPoint.position);
            Debug.Log($"Vzdálenost od dveří: {distance}");  // DEBUG výpis
            if (distance <= interactDistance)
            {
                Debug.Log("Hráč je u dveří!");  // DEBUG výpis
                // During the detail view the prompt stays hidden, because ToggleDoorDetail turned
                // it off and this check skips re-showing it.
                if (!isViewingDetail && pressEPrompt != null) pressEPrompt.SetActive(true);

                // Player1 cannot move while in detail, so it stays within range and the same key
                // closes the view again.
                if (Input.GetKeyDown(KeyCode.E))
                {
                    Debug.Log("E stisknuto!");  // DEBUG výpis
                    ToggleDoorDetail();
                }
            }
            else if (pressEPrompt != null)
                pressEPrompt.SetActive(false);
        }
    }

    void ToggleDoorDetail()
    {
        Debug.Log($"ToggleDoorDetail zavolán, isViewingDetail: {isViewingDetail}");  // DEBUG výpis
        
        // Returning before the flag flips leaves the state unchanged when no detail spot is
        // assigned.
        if (cameraDetailSpot == null)
        {
            Debug.LogError("cameraDetailSpot není přiřazen!");
            return;
        }
        
        isViewingDetail = !isViewingDetail;
        // The clip plays at the main camera's position, so it is heard at full nearby volume
        // wherever the door is.
        if (buttonPressSound != null) AudioSource.PlayClipAtPoint(buttonPressSound, Camera.main.transform.position);

        // Zruší jakoukoli pauzu ve hře
        Time.timeScale = 1;

        // WebGL FIX: OS změní kurzor po uvolnění ESC, musíme ho vynutit!
        Cursor.visible = false;
        // The cursor is hidden and locked again on every toggle, in both directions.
        Cursor.lockState = CursorLockMode.Locked;

        if (isViewingDetail)
        {
            // Přiblížení
            if (pressEPrompt != null) pressEPrompt.SetActive(false);

            // Vypneme ovládání postavičky
            PlayerMovement p1 = player1.GetComponent<PlayerMovement>();
            if (p1 != null) p1.isControllable = false;

            // Skryjeme postavičku
            if (player1Visuals != null) player1Visuals.SetActive(false);

            // Plynulý let kamery na detail zevnitř (za Cinemachine)
            StopAllCoroutines();
            // StopAllCoroutines just before this cancels any slide still in progress, so only one
            // coroutine writes the camera. The new slide starts from wherever the camera stopped.
            StartCoroutine(MoveCinemachineCamera(cameraDetailSpot.position, cameraDetailSpot.rotation));
        }
        else
        {
            // Návrat zpět na místo
            StopAllCoroutines();
            StartCoroutine(MoveCinemachineCamera(originalCamPos, originalCamRot));

            // Zapneme pohyb
            PlayerMovement p1 = player1.GetComponent<PlayerMovement>();
            if (p1 != null) p1.isControllable = true;

            // Postavička se vrátí
            if (player1Visuals != null) player1Visuals.SetActive(true);
        }
    }

    /// <summary>
    /// t grows by deltaTime×cameraMoveSpeed, so with the default 4 a slide lasts about 0.25 s. Lerp
    /// and Slerp clamp t to 1, and the assignments after the loop snap exactly onto the target.
    /// </summary>
    IEnumerator MoveCinemachineCamera(Vector3 targetPos, Quaternion targetRot)
    {
        Vector3 startPos = camLevel1.transform.position;
        Quaternion startRot = camLevel1.transform.rotation;
        Debug.Log($"Posouvám kameru z: {startPos} na: {targetPos}");
        
        float t = 0;
        while (t < 1)
        {
            // Bezpečný čas i když hra pauzuje (Time.timeScale = 1 už nastaveno)
            t += Time.deltaTime * cameraMoveSpeed;
            

            camLevel1.transform.position = Vector3.Lerp(startPos, targetPos, t);
            camLevel1.transform.rotation = Quaternion.Slerp(startRot, targetRot, t);

            yield return null;
        }
        
        // Ujisti se že je kamera točně na cíli
        camLevel1.transform.position = targetPos;
        camLevel1.transform.rotation = targetRot;
    }

    IEnumerator MoveCameraManual(Vector3 targetPos, Quaternion targetRot, bool toDetail)
    {
        CinemachineBrain brain = Camera.main.GetComponent<CinemachineBrain>();
        Transform mainCam = Camera.main.transform;

        if (toDetail)
        {
            // Vypneme Brain, aby nám nepřepisoval pozici kamery
            if (brain != null) brain.enabled = false;

            float t = 0;
            Vector3 startPos = mainCam.position;
            Quaternion startRot = mainCam.rotation;

            while (t < 1)
            {
                t += Time.deltaTime * (cameraMoveSpeed / 2f);
                mainCam.position = Vector3.Lerp(startPos, targetPos, t);
                mainCam.rotation = Quaternion.Slerp(startRot, targetRot, t);
                yield return null;
            }
            mainCam.position = targetPos;
            mainCam.rotation = targetRot;
        }
        else
        {
            // Nejdříve vrátíme kameru Cinemachine (vypočítá se po jediném framu)
            if (brain != null) brain.enabled = true;

            // Odemkneme postavu
            PlayerMovement p1 = player1.GetComponent<PlayerMovement>();
            if (p1 != null) p1.isControllable = true;

            // Postavička se vrátí
            if (player1Visuals != null) player1Visuals.SetActive(true);

            yield return null;
        }
    }

    /// <summary>
    /// The sequence is FadeIn to completion, then waitBeforeFly, then the priority swap, then a
    /// fixed 2 s wait before interaction is allowed. For example, with fadeSpeed 2 from full alpha
    /// this gives 0.5 + 0.5 + 2 ≈ 3 s.
    /// </summary>
    IEnumerator CinematicTransition(CinemachineCamera targetCam)
    {
        isTransitioning = true;
        yield return StartCoroutine(FadeIn());
        yield return new WaitForSeconds(waitBeforeFly);

        introCamera.Priority = 0;
        if (targetCam != null) targetCam.Priority = 50;
        yield return new WaitForSeconds(2.0f);
        isTransitioning = false;
    }

    /// <summary>
    /// A null player is ignored. The controller is disabled around the write so the new position is
    /// not overridden.
    /// </summary>
    void TeleportPlayer(Transform player, Vector3 newPos)
    {
        if (player == null) return;
        CharacterController cc = player.GetComponent<CharacterController>();
        if (cc != null) cc.enabled = false;
        player.position = newPos;
        if (cc != null) cc.enabled = true;
    }

    IEnumerator FadeIn()
    {
        if (blackFadeImage != null)
        {
            blackFadeImage.gameObject.SetActive(true);
            Color c = blackFadeImage.color;
            // Alpha falls by deltaTime×fadeSpeed per frame, and the image is deactivated once
            // alpha is zero or below. With no image assigned the fade is skipped entirely.
            while (c.a > 0)
            {
                c.a -= Time.deltaTime * fadeSpeed;
                blackFadeImage.color = c;
                yield return null;
            }
            blackFadeImage.gameObject.SetActive(false);
        }
    }
}
