/*
 * Runs one truck delivery level: it spawns the selected truck, guides the player through the
 * pickup waypoints, attaches the cargo to the truck, guides them through the drop-off waypoints,
 * then saves progress and shows the complete dialog. The shared index count marks the current
 * waypoint in the active path, and isLevelStarted switches NextPickUp from the starting path to
 * the ending path. In the "FreeMode" scene only the first truck is spawned. Awake reads saved
 * engine values through DataManager, so DataManager.instance must exist before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Overwritten on each Awake, so the GameManager in the loaded scene is the one reached through
    /// it.
    /// </summary>
    public static GameManager instance;
    public List<GameObject> trucks;
    public GameObject smokePuffparticles;
    public GameObject pauseMenuPanel;
    public GameObject levelCompleteDialog;
    public GameObject levelFialedDialog;
    public GameObject loading;
    public GameObject help;
    public Slider inputSlider;
    public Slider vehicleHealthSlider;
    public Image parkingImage;
    public AudioClip clickSound;
    /// <summary>
    /// Indexed by LevelSelectionScript.levelNumber; entry 0 also provides the free-mode spawn
    /// point.
    /// </summary>
    public LevelInfo[] levelInfo;
    [HideInInspector]
    public GameObject player;
    [HideInInspector]
    public bool isLevelStarted;
    [HideInInspector]
    public int count;

    private int vehicelIndex;
    private int levelIndex;
    private RCC_CarControllerV3 playerRcc;
    private Image helthSliderImage;
    private PlayerData playerData;
    private AudioSource audioSource;
    private LookAtTargetController lookat;

    void Awake() {
        instance = this;
        levelIndex = LevelSelectionScript.levelNumber;
        vehicelIndex = VehicleSelectionScript.vehicleIndex;
        // Load returns null when no save file exists, and SetPlayerRCC dereferences this value, so
        // the file written by DataManager.CreateSave is required.
        playerData = DataManager.instance.Load();
        // Reaches the tinted Image through a fixed child path of the slider (child 1, then its
        // child 0), so changing that hierarchy changes which Image is found.
        helthSliderImage = vehicleHealthSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        audioSource = GetComponent<AudioSource>();
        // Free mode returns before Initialize, so lookat stays null and no waypoint lists are
        // built; the truck's look-at object is turned off instead.
        if (SceneManager.GetActiveScene().name == "FreeMode") {
            player = Instantiate(trucks[0], levelInfo[0].vehicleInstantiatePoint.position, levelInfo[0].vehicleInstantiatePoint.rotation);
            playerRcc = player.GetComponent<RCC_CarControllerV3>();
            player.GetComponentInChildren<LookAtTargetController>().gameObject.SetActive(false);
            help.SetActive(true);
            return;
        }
        Initialize();
        if (levelIndex == 0) {
            help.SetActive(true);
        }
    }

    /// <summary>
    /// Turns on the level root (the spawn point's parent), spawns the truck, and fills startingPath
    /// and endingPath from the children of their parent objects in hierarchy order, appending to
    /// whatever the lists already hold.
    /// </summary>
    void Initialize() {
        levelInfo[levelIndex].vehicleInstantiatePoint.parent.gameObject.SetActive(true);
        player = Instantiate(trucks[vehicelIndex], levelInfo[levelIndex].vehicleInstantiatePoint.position, levelInfo[levelIndex].vehicleInstantiatePoint.rotation);
        Debug.Log(levelInfo[levelIndex].levelName);
        lookat = player.GetComponentInChildren<LookAtTargetController>();
        playerRcc = player.GetComponent<RCC_CarControllerV3>();
        for (int i = 0; i < levelInfo[levelIndex].startingPathparent.transform.childCount; i++) {
            levelInfo[levelIndex].startingPath.Add(levelInfo[levelIndex].startingPathparent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < levelInfo[levelIndex].endingpathParent.transform.childCount; i++) {
            levelInfo[levelIndex].endingPath.Add(levelInfo[levelIndex].endingpathParent.transform.GetChild(i).gameObject);
        }
        // count is 0 here unless it was set beforehand, so the first pickup waypoint is shown and
        // targeted.
        levelInfo[levelIndex].startingPath[count].SetActive(true);
        lookat.Target = levelInfo[levelIndex].startingPath[count].transform;
        SetPlayerRCC();
    }

    /// <summary>
    /// Copies the saved max speed, engine torque and brake torque into the car controller;
    /// vehiclesData must contain VehicleSelectionScript.vehicleIndex.
    /// </summary>
    void SetPlayerRCC() {
        playerRcc.maxspeed = playerData.vehiclesData[VehicleSelectionScript.vehicleIndex].engineValues.maxSpeed;
        playerRcc.engineTorque = playerData.vehiclesData[VehicleSelectionScript.vehicleIndex].engineValues.maxEngineTorque;
        playerRcc.brakeTorque = playerData.vehiclesData[VehicleSelectionScript.vehicleIndex].engineValues.brakeTorque;
    }

    /// <summary>
    /// Damage applies only while health is above zero, so the hit that brings health to zero does
    /// not fail the level and the next call does. The tint follows value/maxValue: 50 of 100 gives
    /// t = 0.5, halfway between red and green.
    /// </summary>
    public void CalculateDamage(float damagevalue) {
        if (vehicleHealthSlider.value > 0f) {
            vehicleHealthSlider.value -= damagevalue;
            helthSliderImage.color = Color.Lerp(Color.red, Color.green, vehicleHealthSlider.value / vehicleHealthSlider.maxValue);
        } else {
            LevelFailed();
        }
    }

    /// <summary>
    /// Shows the failure dialog and removes driving control; Time.timeScale is left unchanged.
    /// </summary>
    public void LevelFailed() {
        levelFialedDialog.SetActive(true);
        playerRcc.canControl = false;
    }

    public void ShowAdmob() {
        AdsController.instance.ShowIntertestial();
    }

    IEnumerable LevelFialedCoroutine() {
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// In the pickup phase this advances to the next starting waypoint, and if that waypoint is
    /// tagged Material it starts the pickup coroutine. In the delivery phase it hides the current
    /// ending waypoint and starts the drop-off. isLevelStarted turns true only inside the delayed
    /// coroutine, so the second block never runs in the same call as the first.
    /// </summary>
    public void Levelparking() {
        parkingImage.gameObject.SetActive(false);
        if (!isLevelStarted) {
            NextPickUp();
            if (levelInfo[levelIndex].startingPath[count].CompareTag("Material")) {
                Instantiate(smokePuffparticles, levelInfo[levelIndex].startingPath[count].transform.position, Quaternion.identity);
                StartCoroutine(waitToDisableObject());
            }
        }
        if (isLevelStarted) {
            Instantiate(smokePuffparticles, player.GetComponent<TriggerController>().materialInstantiatePoint.position, Quaternion.identity);
            levelInfo[levelIndex].endingPath[count].SetActive(false);
            StartCoroutine(WaitForEndingPosition());
        }
    }

    IEnumerator levelCompleteCoroutine() {
        yield return new WaitForSeconds(2f);
        // Unlocks a level only when this one is the highest unlocked and the cap of 10 is not
        // reached: unlockedLevel 3 with levelIndex 2 becomes 4, while replaying levelIndex 0
        // leaves it at 3.
        if (playerData.unlockedLevel < 10 && playerData.unlockedLevel == levelIndex + 1) {
            playerData.unlockedLevel++;
        }
        if (levelIndex == 10) {
            // At levelIndex 10 one child of the dialog panel is hidden before the dialog is shown.
            levelCompleteDialog.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        playerData.totalEarning += 5000f;
        DataManager.instance.Save(playerData);
        levelCompleteDialog.SetActive(true);
    }

    IEnumerator WaitForEndingPosition() {
        yield return new WaitForSeconds(1.5f);
        // Takes the truck's last child as the cargo; waitToDisableObject parented the pickup
        // object with SetParent, which appends it as the last child.
        GameObject cargo = player.transform.GetChild(player.transform.childCount - 1).gameObject;
        cargo.transform.parent = null;
        // Drops the cargo at the last ending waypoint, whose index is taken from the parent's
        // child count; this matches the last list entry only when Initialize started with empty
        // lists.
        Vector3 dropPosition = levelInfo[levelIndex].endingPath[levelInfo[levelIndex].endingpathParent.transform.childCount - 1].transform.position;
        Instantiate(smokePuffparticles, dropPosition, Quaternion.identity);
        cargo.transform.position = dropPosition;
        cargo.SetActive(true);
        StartCoroutine(levelCompleteCoroutine());
    }

    /// <summary>
    /// After 1.5 s this hides the pickup object, switches to the delivery phase, moves the object
    /// onto the truck's material point and parents it to the truck, then shows it again there.
    /// </summary>
    IEnumerator waitToDisableObject() {
        yield return new WaitForSeconds(1.5f);
        levelInfo[levelIndex].startingPath[count].SetActive(false);
        isLevelStarted = true;
        levelInfo[levelIndex].startingPath[count].transform.position = player.GetComponent<TriggerController>().materialInstantiatePoint.position;
        levelInfo[levelIndex].startingPath[count].transform.SetParent(player.transform);
        Instantiate(smokePuffparticles, player.GetComponent<TriggerController>().materialInstantiatePoint.position, Quaternion.identity);
        levelInfo[levelIndex].startingPath[count].SetActive(true);
        // isLevelStarted is already true at this point, so NextPickUp takes the delivery branch
        // and its increment turns -1 into 0.
        count = -1;
        NextPickUp();
    }

    /// <summary>
    /// Plays the click only while the AudioSource is already playing; otherwise nothing sounds.
    /// </summary>
    public void PlayClickSound() {
        if (audioSource.isPlaying) {
            audioSource.PlayOneShot(clickSound);
        }
    }

    /// <summary>
    /// Increments count, then shows only that waypoint of the active path and points the arrow at
    /// it; count must stay inside the list, and an index past the end throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void NextPickUp() {
        count++;
        if (!isLevelStarted) {
            for (int i = 0; i < levelInfo[levelIndex].startingPath.Count; i++) {
                levelInfo[levelIndex].startingPath[i].SetActive(false);
            }
            levelInfo[levelIndex].startingPath[count].SetActive(true);
            // During pickup the last starting waypoint is kept visible as well as the current one.
            levelInfo[levelIndex].startingPath[levelInfo[levelIndex].startingPath.Count - 1].SetActive(true);
            lookat.Target = levelInfo[levelIndex].startingPath[count].transform;
        } else if (isLevelStarted) {
            for (int i = 0; i < levelInfo[levelIndex].endingPath.Count; i++) {
                levelInfo[levelIndex].endingPath[i].SetActive(false);
            }
            levelInfo[levelIndex].endingPath[count].SetActive(true);
            lookat.Target = levelInfo[levelIndex].endingPath[count].transform;
        }
    }

    /// <summary>
    /// A timeScale of 0 also stops WaitForSeconds coroutines; because timeScale persists across
    /// scene loads, Home and Restart set it back to 1 before loading.
    /// </summary>
    public void PauseButton() {
        pauseMenuPanel.SetActive(true);
        Time.timeScale = 0f;
    }

    public void Home() {
        Time.timeScale = 1f;
        loading.SetActive(true);
        SceneManager.LoadScene("MainMenu");
    }

    public void Restart() {
        Time.timeScale = 1f;
        loading.SetActive(true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Resume() {
        Time.timeScale = 1f;
        pauseMenuPanel.SetActive(false);
    }

    /// <summary>
    /// Caps levelNumber at 10 and reloads "Main", whose GameManager reads the new number in Awake.
    /// </summary>
    public void NextButton() {
        loading.SetActive(true);
        if (LevelSelectionScript.levelNumber < 10) {
            LevelSelectionScript.levelNumber++;
        }
        SceneManager.LoadScene("Main");
    }
}
