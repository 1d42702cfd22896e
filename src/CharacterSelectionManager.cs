/*
 * Runs a two-player ready-up and arena choice screen. Each frame a player's Pause input toggles
 * that player's ready state, and horizontal input chooses the train station (left) or the city
 * (right). As soon as both players are ready, start() writes the player count, game type and scene
 * name to PlayerPrefs and moves to the chosen arena with the tournament UI. The component switches
 * itself off when a scene unloads and back on when one loads, and OnEnable resets both players and
 * the level choice.
 */
using ZalveLor;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionManager : MonoBehaviour{

    [System.Serializable]
    public class Player
    {
        /// <summary>
        /// Ready is read from the character's active state; the setter shows the character and the
        /// start prompt in opposite states.
        /// </summary>
        public bool ready
        {
            get { return character.activeSelf; }
            set
            {
                character.SetActive(value);
                startPrompt.SetActive(!value);
            }
        }
        public GameObject startPrompt;
        public GameObject character;
    }

    [System.Serializable]
    public class Level
    {
        /// <summary>
        /// Read from title.enabled; the setter keeps the title and the image in step.
        /// </summary>
        public bool selected {
            get { return title.enabled; }
            set
            {
                title.enabled = value;
                image.enabled = value;
            }
        }
        public Text title;
        public Image image;
    }

    public Player player1;
    public Player player2;

    public Level trainStation;
    public Level city;

    // Use this for initialization
    void Start () {
        player1.ready = false;
        player2.ready = false;

        trainStation.selected = true;
        city.selected = false;
        
        SceneManager.SceneLoaded += onSceneLoaded;
        SceneManager.SceneUnload += onSceneUnload;
    }

    void OnEnable()
    {
        player1.ready = false;
        player2.ready = false;

        trainStation.selected = true;
        city.selected = false;
    }
    	
    // Update is called once per frame
    public void Update () {

        if(InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Pause)) {
            player1.ready = !player1.ready;
        }

        if (InputManager.GetInputDown(InputManager.InputSource.Player2, InputManager.InputAction.Pause))
        {
            player2.ready = !player2.ready;
        }

        // Runs on the same frame the second player becomes ready.
        if (player1.ready && player2.ready)
        {
            start();
        }

        // GetInputDown makes this edge-triggered, so holding the stick switches once. A positive
        // axis picks the city, a negative one the train station, and zero changes nothing.
        if (InputManager.GetInputDown(InputManager.InputAction.MoveHorizontal) && InputManager.GetInput(InputManager.InputAction.MoveHorizontal) > 0)
        {
            trainStation.selected = false;
            city.selected = true;
        }
        else if (InputManager.GetInputDown(InputManager.InputAction.MoveHorizontal) && InputManager.GetInput(InputManager.InputAction.MoveHorizontal) < 0)
        {
            trainStation.selected = true;
            city.selected = false;
        }
    }

    void OnDestroy()
    {
        SceneManager.SceneLoaded -= onSceneLoaded;
        SceneManager.SceneUnload -= onSceneUnload;
    }

    void onSceneLoaded(SceneEventArgs args)
    {
        enabled = true;
    }

    void onSceneUnload(SceneEventArgs args)
    {
        enabled = false;
    }

    public void start()
    {
        // ArenaManager.goToScore later reads scene_name to build "<name>_Level".
        PlayerPrefs.SetInt("game_players", 2);
        PlayerPrefs.SetString("game_type", "Arena");
        // If neither level is selected, nothing happens; Start and OnEnable both select the train
        // station.
        if (trainStation.selected)
        {
            PlayerPrefs.SetString("scene_name", "TrainStation");
            SceneManager.transitionTo(Scenes.TrainStation_Arena, Scenes.UI_Tournament);
        }
        else if(city.selected)
        {
            PlayerPrefs.SetString("scene_name", "City");
            SceneManager.transitionTo(Scenes.City_Arena, Scenes.UI_Tournament);
        }

    }
}
