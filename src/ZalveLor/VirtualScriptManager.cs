/*
 * Turns one line of console text into a call on a fixed table of debug commands that inspect or
 * change the running Unity scene. ParseCommand normalises the line, splits it on spaces and looks
 * the first token up in the static _commands dictionary. The matching lambda receives the name and
 * the whole token array, checks the argument count, finds its targets by name or type in the
 * scene, acts on them and reports through the shared static _console. Awake must run before any
 * command, since it sets Instance and caches the console that every lambda writes to. The cls
 * entry raises BufferClearRequested on Instance instead of acting on the scene.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using EZCameraShake;
using ZalveLor.Localization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZenroNix.UI;
using ZalveLor.SaveGame;

namespace ZalveLor
{
    /// <summary>
    ///  Manager dei comandi della console.
    /// </summary>
    public class VirtualScriptManager : Singleton<VirtualScriptManager>
    {
        /// <summary>
        ///  Indica se Awake() è già stata chiamata oppure no.
        /// </summary>
        bool _awoken;

        /// <summary>
        ///  Usato come base per indicare un log del comando.
        /// </summary>
        const string CommandLog = "[VirtualScript] ";

        /// <summary>
        ///  Riferimento al VirtualScriptConsoleManager.
        ///  [Cache]
        /// </summary>
        static VirtualScriptConsoleManager _console;

        /// <summary>
        ///  Riferimento al WorldManager.
        ///  [Cache]
        /// </summary>
        WorldManager _wm;

        /// <summary>
        /// Raised only by the cls command, with Instance as sender and EventArgs.Empty; that
        /// command reads the event from Instance, so only handlers attached to the singleton
        /// instance are reached.
        /// </summary>
        public event EventHandler<EventArgs> BufferClearRequested;

        /// <summary>
        /// Wraps the mInstance field inherited from Singleton; the private setter means only code
        /// in this class, here Awake, can assign it.
        /// </summary>
        public static VirtualScriptManager Instance
        {
            get { return mInstance; }
            private set { mInstance = value; }
        }

        #region Unity API

        /// <summary>
        /// The _awoken guard makes only the first call for this object assign Instance, but both
        /// scene searches below repeat on every call. The static _console it fills is shared by
        /// every command lambda, so a command run before this has executed would call LogMessage on
        /// a null reference.
        /// </summary>
        void Awake()
        {
            if (!this._awoken)
            {
                this._awoken = true;
                VirtualScriptManager.Instance = this;
            }

            // FindObjectOfType returns one active WorldManager or null when the scene has none.
            this._wm = FindObjectOfType<WorldManager>();

            // The field is static, so a later manager's Awake replaces the console reference for
            // all commands; it becomes null if the scene has no VirtualScriptConsoleManager.
            _console = FindObjectOfType<VirtualScriptConsoleManager>();
        }

        #endregion

        #region VirtualScript commands

        /// <summary>
        ///  Separatori per gli spazi.
        /// </summary>
        static readonly string[] Split = { " " };

        /// <summary>
        /// Entry point for console input: normalises the text, tokenises it and dispatches to the
        /// lambda stored under the first token. For "  set_life   Rhino  50 " the steps give
        /// "set_life Rhino 50", then args ["set_life", "Rhino", "50"], and the set_life handler
        /// runs with args.Length 3. A null cmd throws at Trim, since nothing checks for it.
        /// </summary>
        public void ParseCommand(string cmd)
        {
            // Trimming first means leading or trailing spaces never create empty tokens, and a
            // blank or whitespace-only line returns at the check below without any message.
            string commandName = cmd.Trim();

            if (commandName == string.Empty)
                return;

            var options = RegexOptions.None;
            var regex = new Regex("[ ]{2,}", options);
            // Collapses every run of two or more spaces into one, so the split below never yields
            // empty tokens; only the space character is matched, so a tab stays inside its token.
            // Example: "set_life   Rhino  50" becomes "set_life Rhino 50".
            commandName = regex.Replace(commandName, " ");

            string[] args;
            // args keeps the command name at index 0, so args.Length is one more than the number
            // of user arguments, and because the string is non-empty it is always at least 1.
            // Every handler's count check relies on this.
            args = commandName.Split(Split, StringSplitOptions.None);

            commandName = args[0];

            // The dictionary uses the default string comparer, so the lookup is case-sensitive:
            // "Help" is reported as invalid while "help" runs.
            if (!_commands.ContainsKey(commandName))
            {
                _console.LogMessage($"{CommandLog}{commandName} is not a valid VirtualScript command.");
                return;
            }

            // The handler gets the full token array, not just the arguments, and reads its own
            // arguments from index 1 onward.
            _commands[commandName].Invoke(commandName, args);
        }

        /// <summary>
        ///  Dictionary of all available commands, associating each command with an action.
        ///  All commands are case-sensitive.
        /// </summary>
        static readonly Dictionary<string, Action<string, string[]>> _commands = new Dictionary<string, Action<string, string[]>>
        {
            {
                "play_default_level_soundtrack",
                (commandName, args) =>
                {
                    // A length of 1 means the command was typed alone; any extra token is refused
                    // here.
                    if (args.Length != 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    // Looks up the first active SoundtrackManager; if the scene has none, the
                    // command stops with a message instead of calling into null.
                    var sm = FindObjectOfType<SoundtrackManager>();
                    if (sm == null)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} There is no SoundtrackManager in this scene");
                        return;
                    }

                    _console.LogMessage($"{CommandLog}{commandName} Showing end wave message");
                    sm.PlayDefaultLevelTrack();
                }
            },
            {
                "show_end_wave_message",
                (commandName, args) =>
                {
                    if (args.Length != 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    // Only one WaveEndedMessageCtrl is used; if several exist, FindObjectOfType
                    // picks one of them.
                    var waveEndedMessageCtrl = FindObjectOfType<WaveEndedMessageCtrl>();
                    if (waveEndedMessageCtrl == null)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} There is no WaveEndedMessageCtrl in this scene");
                        return;
                    }

                    _console.LogMessage($"{CommandLog}{commandName} Showing end wave message");
                    waveEndedMessageCtrl.ShowMessage();
                }
            },
            {
                "set_language",
                (commandName, args) =>
                {
                    // Exactly one user argument, the language name, is required.
                    if (args.Length != 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 arguments.");
                        return;
                    }

                    var localizationManager = FindObjectOfType<LocalizationManager>();
                    if (localizationManager == null)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} there is no LocalizationManager in this scene.");
                        return;
                    }

                    var languageValue = args[1];

                    Language language;
                    try
                    {
                        // Enum.Parse here is case-sensitive, and it also accepts a numeric string,
                        // which is cast to Language even when no named member has that value. Any
                        // exception from the parse is caught below and reported as "Language not
                        // found".
                        language = (Language)Enum.Parse(typeof(Language), languageValue);
                    }
                    catch
                    {
                        _console.LogMessage($"{CommandLog}{commandName} Language not found.");
                        return;
                    }

                    // The confirmation echoes the raw text that was typed, not the parsed enum
                    // name, so typing a number logs that number.
                    localizationManager.CurrentLanguage = language;

                    _console.LogMessage($"{CommandLog}{commandName} Language set to {languageValue}");
                }
            },
            {
                "test_skeleton_flash",
                (commandName, args) =>
                {
                    if (args.Length != 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 arguments.");
                        return;
                    }

                    var pName = args[1];

                    // Matches the GameObject name exactly. SingleOrDefault throws
                    // InvalidOperationException when two or more PlayerControllers share the name,
                    // so the null check below only covers the zero-match case.
                    var player = FindObjectsOfType<PlayerController>().SingleOrDefault(p => p.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no character named {pName} in the scene, aborting.");
                        return;
                    }

                    // Uses fixed flash settings; the only input taken from the console is the
                    // character name.
                    player.AnimationCtrl.FlashSkeleton(blinkCount: 4, fillShader: null, flashColor: Color.red, delay: 0f);
                    _console.LogMessage($"[VirtualScript] Flashing {pName}'s skeleton.");
                 }
            },
            {
                "print_full_bottles",
                (commandName, args) =>
                {
                    if (args.Length != 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 arguments.");
                        return;
                    }

                    var pName = args[1];

                    // Filters to Rhino characters before matching the name, so a correctly named
                    // player of another character type is reported as missing; two Rhino players
                    // with the same name make SingleOrDefault throw.
                    var player = FindObjectsOfType<PlayerController>().Where(p => p.character == PlayerController.Character.Rhino).SingleOrDefault(p => p.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in the scene, aborting.");
                        return;
                    }

                    // Only reads HealCtrl.FullBottles; nothing is changed.
                    _console.LogMessage($"{CommandLog}{pName} has {player.HealCtrl.FullBottles} full bottles.");
                }
            },
            {
                "print_empty_bottles",
                (commandName, args) =>
                {
                    if (args.Length != 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 arguments.");
                        return;
                    }

                    var pName = args[1];

                    // Same lookup as print_full_bottles, with the same Rhino filter and
                    // duplicate-name behaviour.
                    var player = FindObjectsOfType<PlayerController>().Where(p => p.character == PlayerController.Character.Rhino).SingleOrDefault(p => p.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in the scene, aborting.");
                        return;
                    }

                    // Only reads HealCtrl.EmptyBottles; nothing is changed.
                    _console.LogMessage($"{CommandLog}{pName} has {player.HealCtrl.EmptyBottles} empty bottles.");
                }
            },
            {
                "refill_bottle",
                (commandName, args) =>
                {
                    // Two user arguments: a count at index 1 and a true/false flag at index 2; no
                    // player name is taken.
                    if (args.Length != 3)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    // Collects every Rhino player in the scene; all of them are refilled, not one
                    // chosen by name.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.character == PlayerController.Character.Rhino).ToList();
                    if (players.Count == 0)
                    {
                        _console.LogMessage("[VirtualScript] There is no main player in the scene, aborting.");
                        return;
                    }

                    var countValue = args[1];
                    int countInt;
                    // int.TryParse rejects non-numeric text and values outside the int range and
                    // uses the current culture's number format.
                    var countCheck = int.TryParse(countValue, out countInt);
                    if (!countCheck)
                    {
                        _console.LogMessage("[VirtualScript] The first parameter must be an integer, aborting.");
                        return;
                    }

                    var fullValue = args[2];
                    bool isFull;
                    // bool.TryParse ignores case and surrounding whitespace, so "true", "TRUE" and
                    // "True" are all accepted.
                    var fullCheck = bool.TryParse(fullValue, out isFull);
                    if(!fullCheck)
                    {
                        _console.LogMessage("[VirtualScript] The second parameter must be either True or False, aborting.");
                        return;
                    }


                    // Each Rhino player gets countInt calls to RefillBottle; a count of 0 or a
                    // negative count runs the inner loop zero times. This command logs nothing
                    // when it succeeds.
                    foreach (var player in players)
                    {
                        for (int i = 0; i < countInt; i++)
                        {
                            player.HealCtrl.RefillBottle();
                        }
                    }
                }
            },
            {
                "add_bottle",
                (commandName, args) =>
                {
                    // Three user arguments in order: bottle type, count and a true/false flag, for
                    // example "add_bottle Empty 2 True".
                    if (args.Length != 4)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 3 arguments.");
                        return;
                    }

                    // Targets every Rhino player, not one chosen by name.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.character == PlayerController.Character.Rhino).ToList();
                    if (players.Count == 0)
                    {
                        _console.LogMessage("[VirtualScript] There is no main player in the scene, aborting.");
                        return;
                    }

                    // The count sits at index 2, after the type token, and is parsed before the
                    // type is validated.
                    var countValue = args[2];
                    int countInt;
                    var countCheck = int.TryParse(countValue, out countInt);
                    if (!countCheck)
                    {
                        _console.LogMessage("[VirtualScript] The second parameter must be an integer, aborting.");
                        return;
                    }

                    // The flag is checked with bool.TryParse, which ignores case, unlike the type
                    // token below.
                    var emptyValue = args[3];
                    bool isEmpty;
                    var emptyCheck = bool.TryParse(emptyValue, out isEmpty);
                    if (!emptyCheck)
                    {
                        _console.LogMessage("[VirtualScript] The third parameter must be either True or False, aborting.");
                        return;
                    }

                    var type = args[1];
                    // Type matching is exact and case-sensitive: "Full" and "Empty" pass, while
                    // "full" reaches the default branch. Because both parses run first, a bad type
                    // is reported only after the count and flag are valid.
                    switch (type)
                    {
                        case "Full":
                        case "Empty":
                            foreach (var player in players)
                            {
                                for (var i = 0; i < countInt; i++)
                                {
                                    // The argument is true only for "Empty". With two Rhino
                                    // players, "add_bottle Empty 2 True" makes four
                                    // AddBottle(true) calls and then logs "Added 2 Empty bottles".
                                    player.HealCtrl.AddBottle(type == "Empty");
                                }
                            }
                            _console.LogMessage($"[VirtualScript] Added {countInt} {type} bottles.");
                            break;

                        default:
                            _console.LogMessage($"{CommandLog}{commandName} the type can be only full or empty.");
                            break;
                    }
                }
            },
            {
                "test_camera_shake",
                (commandName, args) =>
                {
                    if (args.Length != 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    // Uses the CameraShaker singleton directly with fixed values and no scene
                    // search, so CameraShaker.Instance must already be set in the scene.
                    CameraShaker.Instance.ShakeOnce(5, 13, 0f, 0.81f);
                    _console.LogMessage("[VirtualScript] Shaking");

                }
            },
            {
                "name_an_idiot",
                (commandName, args) =>
                {
                    // Only checks that no arguments were given and prints a fixed line; help
                    // leaves this key out of its listing.
                    if (args.Length != 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    _console.LogMessage("[VirtualScript] John Doe");
                }
            },
            {
                "add_force",
                (commandName, args) =>
                {
                    // Four user arguments: a GameObject name followed by the x, y and z components
                    // of the force.
                    if (args.Length != 5)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 4 argument.");
                        return;
                    }

                    var gameObjectName = args[1];
                    var forceX = args[2];
                    var forceY = args[3];
                    var forceZ = args[4];

                    // GameObject.Find returns only active objects, so an inactive object with that
                    // name is reported as missing; when several objects share the name, one of
                    // them is returned.
                    var gameObject = GameObject.Find(gameObjectName);
                    if (gameObject == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no GameObject named {gameObjectName} in this scene.");
                        return;
                    }

                    // Looks only on the found object itself, not its children, and only for a 3D
                    // Rigidbody.
                    var rb = gameObject.GetComponent<Rigidbody>();
                    if (rb == null)
                    {
                        _console.LogMessage($"{CommandLog}{gameObjectName} must have a Rigidbody attached.");
                        return;
                    }

                    float x;
                    // All three components are parsed before any of them is checked, so one
                    // message covers a failure in any component. Parsing follows the current
                    // culture's decimal separator.
                    var xOk = float.TryParse(forceX, out x);

                    float y;
                    var yOk = float.TryParse(forceY, out y);

                    float z;
                    var zOk = float.TryParse(forceZ, out z);

                    if(!xOk || !yOk || !zOk)
                    {
                        _console.LogMessage("[VirtualScript] x/y/z coordinates must be float numbers.");
                        return;
                    }

                    // VelocityChange adds the vector straight to the body's velocity, ignoring
                    // mass; "add_force Crate 0 5 0" raises the object's upward speed by 5 units
                    // per second whatever it weighs.
                    rb.AddForce(new Vector3(x, y, z), ForceMode.VelocityChange);
                    _console.LogMessage($"[VirtualScript] Applied force to {gameObjectName}");
                }
            },
            {
                "print_spawn_points",
                (commandName, args) =>
                {
                    // Any extra token is refused, so only the bare command runs.
                    if (args.Length > 1)
                    {
                        _console.LogMessage("[VirtualScript] This command takes no arguments.");
                        return;
                    }

                    // FindObjectsOfType returns only active spawn points, so disabled ones are not
                    // listed.
                    var activeSpawnPoints = FindObjectsOfType<SpawnPointCtrl>();
                    var activeSpawnpointList = "Available spawn points:\n";
                    // Builds one line per spawn point id; with no spawn points, only the header
                    // line is logged.
                    foreach (var sp in activeSpawnPoints)
                    {
                        activeSpawnpointList += $"{sp.id}\n";
                    }
                    _console.LogMessage($"{CommandLog}{activeSpawnpointList}");
                }
            },
            {
                "set_immortal",
                (commandName, args) =>
                {
                    // Because args.Length is never below 1, this condition is the same as
                    // args.Length != 3: exactly a player name and a flag.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 argument.");
                        return;
                    }

                    var pName = args[1];
                    var immortalness = args[2];

                    // FirstOrDefault returns the first player with that exact name, so duplicate
                    // names do not throw here, unlike the SingleOrDefault lookups.
                    var player = FindObjectsOfType<PlayerController>().FirstOrDefault(c => c.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in this scene.");
                        return;
                    }

                    // Compares against bool.FalseString and bool.TrueString exactly, so only
                    // "False" and "True" pass; "true" is refused here even though bool.TryParse
                    // elsewhere would accept it.
                    if (immortalness != bool.FalseString && immortalness != bool.TrueString)
                    {
                        _console.LogMessage("[VirtualScript] The last argument can only be True or False");
                        return;
                    }

                    // bool.Parse cannot fail at this point because the check above allows only the
                    // two exact strings.
                    player.immortal = bool.Parse(immortalness);

                    if (player.immortal)
                        _console.LogMessage($"{CommandLog}{pName} is now immortal");
                    else
                        _console.LogMessage($"{CommandLog}{pName} can now lose life");
                }
            },

            {
                "play_cutscene",
                (commandName, args) =>
                {
                    // Equivalent to args.Length != 2, so exactly one cutscene name is required.
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var cName = args[1];

                    // Matches the CutsceneCtrl GameObject name exactly; the first match wins.
                    var cutscene = FindObjectsOfType<CutsceneCtrl>().FirstOrDefault(c => c.name == cName);
                    if (cutscene == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no cutscene named {cName} in this scene.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Playing cutscene {cName}");
                    // The confirmation is logged before Play is called, so it appears even if Play
                    // throws.
                    cutscene.Play();
                }
            },
            {
                "play_cutscenes_sequence",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var cName = args[1];

                    // Same name lookup as play_cutscene, but over CutscenesSequenceCtrl objects,
                    // which start with PlayCutscenes.
                    var cutscene = FindObjectsOfType<CutscenesSequenceCtrl>().FirstOrDefault(c => c.name == cName);
                    if (cutscene == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no cutscenes sequence named {cName} in this scene.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Playing cutscene {cName}");
                    cutscene.PlayCutscenes();
                }
            },
            {
                "unlock_parry", (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: a player name and a True/False flag.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 argument.");
                        return;
                    }

                    var pName = args[1];
                    var available = args[2];

                    var player = FindObjectsOfType<PlayerController>().FirstOrDefault(c => c.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in this scene.");
                        return;
                    }

                    // The same exact "True"/"False" comparison as set_immortal, so lowercase
                    // values are refused even though the message prints them in lowercase.
                    if (available != bool.FalseString && available != bool.TrueString)
                    {
                        _console.LogMessage("[VirtualScript] The last argument can only be false or true");
                        return;
                    }

                    // The player is found before the flag is validated and before the ParryCtrl
                    // check, so the messages follow that order.
                    var parry = player.ParryCtrl;

                    if (parry == null)
                    {
                        _console.LogMessage($"{CommandLog}{pName} in this scene has no ParryCtrl attached.");
                        return;
                    }

                    // The confirmation reads ParryAvailable back after the write, so it reports
                    // whatever the property holds after assignment.
                    parry.ParryAvailable = bool.Parse(available);

                    if (parry.ParryAvailable)
                        _console.LogMessage($"{CommandLog}{pName} can parry attacks");
                    else
                        _console.LogMessage($"{CommandLog}{pName} cannot parry attacks");
                }
            },
            {
                "set_skeleton_animation",
                (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: a GameObject name and an animation name.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var characterName = args[1];
                    var animation = args[2];
                    // Searches every SkeletonAnimation, not only players, and matches the
                    // GameObject name exactly; several matches all get the animation.
                    var characters = FindObjectsOfType<SkeletonAnimation>().Where(p => p.name == characterName);
                    foreach (var c in characters)
                    {
                        // Sets the animation on track 0 with looping off, replacing what that
                        // track was playing. The animation name is passed unchanged.
                        c.state.SetAnimation(0, animation, false);
                    }
                    // The message is logged even when no object matched.
                    _console.LogMessage($"{CommandLog}{characterName} playing animation {animation}");
                }
            },
            {
                "set_spawn_point",
                (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: a player name and a spawn point id.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var characterName = args[1];
                    var spawnPointName = args[2];
                    // This query is lazy and only runs in the foreach below, after the spawn point
                    // lookup has succeeded.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == characterName);
                    var spawnPoints = FindObjectsOfType<SpawnPointCtrl>();
                    // Spawn points are matched by their id field, not their GameObject name; the
                    // first match wins.
                    var sp = spawnPoints.FirstOrDefault(s => s.id == spawnPointName);
                    if (sp == null)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} There is no spawnpoint called {spawnPointName}");
                        return;
                    }

                    foreach (var player in players)
                    {
                        // Copies the spawn point's position onto every matching player's
                        // transform; with no matching player, nothing moves but the success
                        // message is still logged.
                        player.transform.position = sp.transform.position;
                    }

                    _console.LogMessage($"[VirtualScript] Spawn point set to {spawnPointName} for player {characterName}");
                }
            },
            {
                "trigger_reaction",
                (commandName, args) =>
                {
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var characterName = args[1];
                    var reactionName = args[2];
                    // Every player whose name matches exactly receives the reaction name
                    // unchanged; zero matches still log success.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == characterName);
                    foreach (var player in players)
                    {
                        player.TriggerReaction(reactionName);
                    }

                    _console.LogMessage($"[VirtualScript] Reaction {reactionName} triggered on player {characterName}");
                }
            },
            {
                "make_slimespawner_spawn",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var pName = args[1];

                    // Matches the SlimeSpawnerCtrl GameObject name exactly; the first match wins.
                    var slimespawner = FindObjectsOfType<SlimeSpawnerCtrl>().FirstOrDefault(c => c.name == pName);
                    if (slimespawner == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no slime spawner named {pName} in this scene.");
                        return;
                    }

                    // Spawn is called once per command.
                    slimespawner.Spawn();
                    _console.LogMessage($"{CommandLog}{pName} is spawning");
                }
            },
            {
                "disable_lock_mode",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var pName = args[1];

                    var player = FindObjectsOfType<PlayerController>().FirstOrDefault(c => c.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in this scene.");
                        return;
                    }

                    // GetComponentInChildren checks the player object itself and then its
                    // children, returning the first active ComboController found.
                    var combator = player.GetComponentInChildren<ComboController>();
                    if (combator == null)
                    {
                        _console.LogMessage($"[VirtualScript] Player {pName} has no ComboController attached.");
                        return;
                    }


                    // Only the first ComboController under the player is affected.
                    combator.DisableLockMode();

                    _console.LogMessage($"{CommandLog}{pName} is no longer in lock mode");
                }
            },
            {
                "enable_lock_mode",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var pName = args[1];

                    var player = FindObjectsOfType<PlayerController>().FirstOrDefault(c => c.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in this scene.");
                        return;
                    }

                    // Same lookup as disable_lock_mode; the two commands differ only in the call
                    // made on the controller.
                    var combator = player.GetComponentInChildren<ComboController>();
                    if (combator == null)
                    {
                        _console.LogMessage($"[VirtualScript] Player {pName} has no ComboController attached.");
                        return;
                    }


                    combator.EnableLockMode();

                    _console.LogMessage($"{CommandLog}{pName} is now in lock mode");
                }
            },
            {
                "unlock_all_special_moves",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var pName = args[1];

                    var player = FindObjectsOfType<PlayerController>().FirstOrDefault(c => c.name == pName);
                    if (player == null)
                    {
                        _console.LogMessage($"[VirtualScript] There is no player named {pName} in this scene.");
                        return;
                    }

                    // Reads the player's SpecialMovesCtrl property, so a player without one gets a
                    // message instead of a null call.
                    var specialMovesCtrl = player.SpecialMovesCtrl;
                    if (specialMovesCtrl == null)
                    {
                        _console.LogMessage($"[VirtualScript] Player named {pName} has no SpecialMovesCtrl attached.");
                        return;
                    }

                    specialMovesCtrl.UnlockAllSpecialMoves();

                    _console.LogMessage($"{CommandLog}{pName} has unlocked every special move");
                }
            },
            {
                "save_bool_id", (commandName, args) =>
                {
                    // Exactly one argument: the name of a SaveGameIdentifier member.
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var identifier = args[1];

                    SaveGameIdentifier saveGameIdentifier;
                    try
                    {
                        // Case-sensitive Enum.Parse; a numeric string also parses and is cast even
                        // without a matching named member. Any exception is reported as
                        // "Identifier not found".
                        saveGameIdentifier = (SaveGameIdentifier)Enum.Parse(typeof(SaveGameIdentifier), identifier);
                    }
                    catch (Exception)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} Identifier not found.");
                        return;
                    }

                    // Always stores true; this command cannot store false.
                    SaveGameManager.SaveIdentifier(saveGameIdentifier, true);

                    _console.LogMessage($"{CommandLog}{identifier} set to true");
                }
            },

            {
                "save_int_id", (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: an identifier name and an integer value.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 argument.");
                        return;
                    }

                    var identifier = args[1];
                    var value = args[2];
                    int iValue;

                    // The value is parsed before the identifier, so "save_int_id Bad x" reports
                    // the integer error first.
                    var converted = int.TryParse(value, out iValue);

                    if (!converted)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} second parameter must be an integer.");
                        return;
                    }

                    SaveGameIdentifier saveGameIdentifier;
                    try
                    {
                        saveGameIdentifier = (SaveGameIdentifier)Enum.Parse(typeof(SaveGameIdentifier), identifier);
                    }
                    catch (Exception)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} Identifier not found.");
                        return;
                    }

                    // Uses the int overload of SaveIdentifier with the parsed value; the
                    // confirmation echoes the typed text.
                    SaveGameManager.SaveIdentifier(saveGameIdentifier, iValue);

                    _console.LogMessage($"{CommandLog}{identifier} set to {value}");
                }
            },
            {
                "clear_save_data",
                (commandName, args) =>
                {
                    // Takes no argument check, so extra tokens are ignored. It asks the
                    // SaveGamePro library to delete the save named "Default" and logs success
                    // afterwards.
                    BayatGames.SaveGamePro.SaveGame.Delete("Default");
                    _console.LogMessage("[VirtualScript] Save data cleared successfully");
                }
            },
            {
                "move_funicolar_to_end",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }
                    
                    var fName = args[1];
                    // SingleOrDefault throws InvalidOperationException when two
                    // FunicolarRailwayCtrl objects share the name; only the zero-match case
                    // reaches the null check.
                    var funicolar = FindObjectsOfType<FunicolarRailwayCtrl>().SingleOrDefault(f => f.name == fName);

                    if (funicolar == null)
                    {
                        _console.LogMessage("[VirtualScript] No SoundtrackManager in the scene.");
                        return;
                    }
                    
                    // The success message is logged after MoveToEnd returns.
                    funicolar.MoveToEnd();
                    _console.LogMessage($"[VirtualScript] Funicolar {fName} moved to the end");
                }
            },
            {
                "move_funicolar_to_start",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }
                    
                    var fName = args[1];
                    // Same lookup and duplicate-name behaviour as move_funicolar_to_end.
                    var funicolar = FindObjectsOfType<FunicolarRailwayCtrl>().SingleOrDefault(f => f.name == fName);

                    if (funicolar == null)
                    {
                        _console.LogMessage("[VirtualScript] No SoundtrackManager in the scene.");
                        return;
                    }
                    
                    // The success message is logged after MoveToStart returns.
                    funicolar.MoveToStart();
                    _console.LogMessage($"[VirtualScript] Funicolar {fName} moved to the start");
                }
            },
            {
                "play_song",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var sName = args[1];
                    // Only one SoundtrackManager is used; the track name is passed to PlayTrack
                    // unchanged.
                    var soundtrack = FindObjectOfType<SoundtrackManager>();

                    if (soundtrack == null)
                    {
                        _console.LogMessage("[VirtualScript] No SoundtrackManager in the scene.");
                        return;
                    }

                    soundtrack.PlayTrack(sName);
                    _console.LogMessage($"[VirtualScript] Playing music track {sName}");
                }
            },
            {
                "print_near_gates",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var gName = args[1];

                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == gName);
                    _console.LogMessage($"[VirtualScript] This console command is WIP.");
                }
            },
            {
                "close_gate",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var gName = args[1];

                    // Every GateCtrl whose GameObject name matches exactly is closed; zero matches
                    // still log that the gate is closed.
                    var gates = FindObjectsOfType<GateCtrl>().Where(p => p.name == gName);
                    foreach (var g in gates)
                    {
                        g.CloseDoor();
                    }
                    _console.LogMessage($"[VirtualScript] Gate {gName} is closed");
                }
            },
            {
                "open_gate",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var gName = args[1];

                    // Every exactly named GateCtrl is opened; zero matches still log success.
                    var gates = FindObjectsOfType<GateCtrl>().Where(p => p.name == gName);
                    foreach (var g in gates)
                    {
                        g.OpenDoor();
                    }
                    _console.LogMessage($"[VirtualScript] Gate {gName} is open");
                }
            },
            {
                "send_fsm_event",
                (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: a player name and an event name.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var pName = args[1];
                    var eventName = args[2];

                    // Sends the event name unchanged to the actionsFsm of every exactly named
                    // player.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == pName);
                    foreach (var p in players)
                    {
                        p.actionsFsm.SendEvent(eventName);
                    }
                    _console.LogMessage($"[VirtualScript] Fsm event {eventName} sent to {pName}");
                }
            },
            {
                "unlock_special_move",
                (commandName, args) =>
                {
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var pName = args[1];
                    var targetSpecialMove = args[2];

                    // Every player with that exact name gets UnlockSpecialMove with the move name
                    // as typed.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == pName);
                    foreach (var p in players)
                    {
                        p.SpecialMovesCtrl.UnlockSpecialMove(targetSpecialMove);
                    }
                    _console.LogMessage($"{CommandLog}{pName} can now perform {targetSpecialMove}");
                }
            },
            {
                "unlock_weapon",
                (commandName, args) =>
                {
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var pName = args[1];
                    var weapon = args[2];

                    // Every player with that exact name gets UnlockWeapon with the weapon name as
                    // typed.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == pName);
                    foreach (var p in players)
                    {
                        p.WeaponInventoryCtrl.UnlockWeapon(weapon);
                    }
                    _console.LogMessage($"{CommandLog}{pName} can now use {weapon}");
                }
            },
            {
                "set_player_version",
                (commandName, args) =>
                {
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var pName = args[1];
                    var version = args[2];

                    // The version text is passed unchanged to SetPlayerVersion on every exactly
                    // named player.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.name == pName);
                    foreach (var p in players)
                    {
                        p.SetPlayerVersion(version);
                    }

                    _console.LogMessage($"{CommandLog}{pName}'s current version is {version}");
                }
            },
            {
                "cls",
                (commandName, args) =>
                {
                    // Any extra token is refused, so only the bare command clears the buffer.
                    if (args.Length > 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    // Reads the event from the singleton instance; ?.Invoke does nothing when no
                    // handler is attached, so cls without subscribers silently has no effect.
                    var handler = Instance.BufferClearRequested;
                    handler?.Invoke(Instance, EventArgs.Empty);
                }
            },
            {
                "reload_level",
                (commandName, args) =>
                {

                    if (args.Length > 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Reloading level, please wait...");

                    // SlowMotionManager.Instance is used directly, so it must exist; slow motion
                    // is turned off before the scene load is requested.
                    SlowMotionManager.Instance.Disable();
                    // Reloads the active scene by its build index; LoadScene in its default single
                    // mode replaces the loaded scenes, and the switch takes effect on a later
                    // frame.
                    UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                }
            },
            {
                "reload_level_async",
                (commandName, args) =>
                {

                    if (args.Length > 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes no arguments.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Reloading level, please wait...");

                    SlowMotionManager.Instance.Disable();
                    // Same reload as reload_level, but through LoadSceneAsync; the returned
                    // AsyncOperation is not kept, so nothing here tracks progress.
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                }
            },
            {
                "load_level",
                (commandName, args) =>
                {

                    if (args.Length > 2 || args.Length == 1 )
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Loading level, please wait...");

                    // The argument is used as a scene name or path exactly as typed.
                    var level = args[1];

                    SlowMotionManager.Instance.Disable();
                    // Uses the asynchronous loader, the same call made by load_level_async.
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
                }
            },
            {
                "load_level_async",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    _console.LogMessage($"[VirtualScript] Loading level, please wait...");

                    var level = args[1];

                    SlowMotionManager.Instance.Disable();
                    // Identical to load_level: slow motion off, then LoadSceneAsync with the typed
                    // name.
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
                }
            },
            {
                "set_life",
                (commandName, args) =>
                {
                    // Equivalent to args.Length != 3: a name fragment and an integer life value.
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var characterName = args[1];
                    var hpValue = args[2];
                    int hp;

                    //Se non posso convertire il secondo parametro in intero, termino immediatamente il comando.
                    var succesfulConversion = int.TryParse(hpValue, out hp);
                    if (!succesfulConversion)
                    {
                        _console.LogMessage($"{CommandLog}{commandName}: the second parameter must be a number");
                        return;
                    }

                    // Contains is an ordinal, case-sensitive substring test, so "Rhino" matches
                    // both "Rhino" and "Rhino(Clone)", and one fragment can hit several players.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.gameObject.name.Contains(characterName)).ToArray();

                    foreach (var player in players)
                    {
                        // Writes the field directly with the parsed value; this code does not
                        // compare it with maxLife.
                        player.life = hp;
                    }

                    // Joins the matched names with ", " between them: two matches A and B give
                    // "[A, B]", and no match gives "[]" while the command still reports success.
                    var playerList = "[";
                    for (var i = 0; i < players.Length; i++)
                    {
                        playerList += players[i].gameObject.name;

                        if (i != players.Length - 1)
                            playerList += ", ";
                    }
                    playerList += "]";

                    // Echoes the typed text rather than the parsed int.
                    _console.LogMessage($"[VirtualScript] Life set to {hpValue} for the following players: {playerList}");
                }
            },
            {
                "print_life",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var characterName = args[1];

                    // Same substring match as set_life, but with zero matches the command stops
                    // with a message instead of printing an empty list.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.gameObject.name.Contains(characterName)).ToArray();

                    if (players.Length == 0)
                    {
                        _console.LogMessage($"[VirtualScript] No active character name matches with the argument");
                        return;
                    }

                    // With players A at 10 and B at 5, the text becomes "{\nA: 10 HP,\nB: 5 HP}":
                    // a comma follows every entry except the last.
                    var lifeText = "{\n";
                    for (var i = 0; i < players.Length; i++)
                    {
                        lifeText += players[i].gameObject.name + ": " + players[i].life + " HP";

                        if (i != players.Length - 1)
                            lifeText += ",\n";
                    }
                    lifeText += "}";

                    _console.LogMessage($"[VirtualScript] Getting hp for selected character(s):\n{lifeText}");
                }
            },
            {
                "reset_life",
                (commandName, args) =>
                {
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var characterName = args[1];

                    // Substring match as in set_life; every match has its life set to its own
                    // maxLife.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.gameObject.name.Contains(characterName)).ToArray();

                    foreach (var player in players)
                    {
                        // Each player is restored to its own maxLife, not to a shared value.
                        player.life = player.maxLife;
                    }

                    var playerList = "[";
                    for (int i = 0; i < players.Length; i++)
                    {
                        playerList += players[i].gameObject.name;

                        if (i != players.Length - 1)
                            playerList += ", ";
                    }
                    playerList += "]";

                    _console.LogMessage($"[VirtualScript] Life reset for the following players: {playerList}");
                }
            },
            {
                "set_max_life",
                (commandName, args) =>
                {
                    if (args.Length > 3 || args.Length == 1 || args.Length == 2)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 2 arguments.");
                        return;
                    }

                    var characterName = args[1];
                    var hpValue = args[2];
                    int hp;

                    //Se non posso convertire il secondo parametro in intero, termino immediatamente il comando.
                    var succesfulConversion = int.TryParse(hpValue, out hp);
                    if (!succesfulConversion)
                    {
                        _console.LogMessage($"{CommandLog}{commandName}: the second parameter must be a number");
                        return;
                    }

                    // Substring match as in set_life; here each player goes through SetMaxLife
                    // instead of a direct field write.
                    var players = FindObjectsOfType<PlayerController>().Where(p => p.gameObject.name.Contains(characterName)).ToArray();

                    foreach (var player in players)
                    {
                        player.SetMaxLife(hp);
                    }

                    var playerList = "[";
                    for (var i = 0; i < players.Length; i++)
                    {
                        playerList += players[i].gameObject.name;

                        if (i != players.Length - 1)
                            playerList += ", ";
                    }
                    playerList += "]";

                    // Reports the typed value and the matched names; zero matches give "[]".
                    _console.LogMessage($"[VirtualScript] Max hp set to {hpValue} for the following players: {playerList}");
                }
            },
            {
                "print_active_scenes",
                (commandName, args) =>
                {
                    // Any extra token is refused, so only the bare command runs.
                    if (args.Length > 1)
                    {
                        _console.LogMessage("[VirtualScript] This command takes no arguments.");
                        return;
                    }


                    // sceneCount covers every scene currently in the SceneManager, including
                    // additively loaded ones; names are collected by index first and formatted
                    // below.
                    int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
                    List<string> loadedSceneNames = new List<string>();
                    for (int i = 0; i < sceneCount; i ++)
                    {
                        loadedSceneNames.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
                    }



                    // One scene name per line under a header line.
                    var loadedScenesList = "Current loaded scenes:\n";
                    foreach (var n in loadedSceneNames)
                    {
                        loadedScenesList += $"{n}\n";
                    }
                    _console.LogMessage($"{CommandLog}{loadedScenesList}");
                }
            },
            {
                "kill",
                (commandName, args) =>
                {
                    // Exactly one name fragment; matching is by substring as in set_life.
                    if (args.Length > 2 || args.Length == 1)
                    {
                        _console.LogMessage($"{CommandLog}{commandName} takes exactly 1 argument.");
                        return;
                    }

                    var characterName = args[1];

                    var players = FindObjectsOfType<PlayerController>().Where(p => p.gameObject.name.Contains(characterName)).ToArray();

                    foreach (var player in players)
                    {
                        // Every matching player has life set to 0 directly; with zero matches the
                        // log shows "[]".
                        player.life = 0;
                    }

                    var playerList = "[";
                    for (int i = 0; i < players.Length; i++)
                    {
                        playerList += players[i].gameObject.name;

                        if (i != players.Length - 1)
                            playerList += ", ";
                    }
                    playerList += "]";

                    _console.LogMessage($"[VirtualScript] Killed the following players: {playerList}");
                }
            },
            {
                "start_debug_ui_fsm",
                (commandName, args) =>
                {
                    // Takes no argument check, so extra tokens are ignored.
                    var ui = FindObjectOfType<ZenroNix.UI.UIManager>();

                    // Unity's bool conversion is false for a missing or destroyed object, so the
                    // call is skipped, but the message below is still logged.
                    if (ui)
                    {
                        ui.DebugUIFSM(true);
                    }
                    _console.LogMessage($"[VirtualScript] UI FSM Debug Started");
                }
            },
            {
                "stop_debug_ui_fsm",
                (commandName, args) =>
                {
                    // Mirror of start_debug_ui_fsm: the call passes false, and the message is
                    // logged even when no UIManager exists.
                    var ui = FindObjectOfType<ZenroNix.UI.UIManager>();

                    if (ui)
                    {
                        ui.DebugUIFSM(false);
                    }
                    _console.LogMessage($"[VirtualScript] UI FSM Debug Ended");
                }
            },
            {
                "enable_retro_effect",
                (commandName, args) =>
                {
                    // No argument check; if no PostProcessingManager exists, nothing is applied
                    // but the message is still logged.
                    var camFX = FindObjectOfType<PostProcessingManager>();

                    if (camFX)
                    {
                        // Differs from disable_retro_effect only in the second argument, true here
                        // and false there; the effect key "Retro" is passed as a fixed string.
                        camFX.ApplyCameraEffect("Retro", true, true);
                    }
                    _console.LogMessage($"[VirtualScript] Retro effect enabled");
                }
            },
            {
                "disable_retro_effect",
                (commandName, args) =>
                {
                    var camFX = FindObjectOfType<PostProcessingManager>();

                    if (camFX)
                    {
                        // Same call as enable_retro_effect with the second argument set to false.
                        camFX.ApplyCameraEffect("Retro", false, true);
                    }
                    _console.LogMessage($"[VirtualScript] Retro effect disabled");
                }
            },
            {
                "ignite_tnt_sticks",
                (commandName, args) =>
                {

                    // Collects every active TNTStickCtrl; the command takes no arguments and
                    // ignores extra tokens.
                    var tntSticks = FindObjectsOfType<TNTStickCtrl>();

                    foreach (var t in tntSticks)
                    {
                        // Unity's overloaded comparison also treats destroyed objects as null, so
                        // only live sticks change state.
                        if(t != null)
                        {
                            // Each stick's state machine is moved to Ignite; with no sticks, the
                            // success message is still logged.
                            t.StateMachine.ChangeState(TNTStickCtrl.States.Ignite);
                        }
                    }

                    _console.LogMessage($"[VirtualScript] Stick(s) ignited.");
                }
            },
            {
                "help",
                (commandName, args) =>
                {
                    // Builds the list from _commands itself, in the dictionary's enumeration
                    // order, which is not guaranteed to match declaration order.
                    var availableCommands = string.Empty;
                    foreach (var kvp in _commands)
                    {
                        // One key is left out of the listing, so that command still runs but help
                        // never shows it.
                        if (kvp.Key != "name_an_idiot")
                            availableCommands += $"{kvp.Key}\n";
                    }
                    _console.LogMessage($"[VirtualScript] Available commands:\n{availableCommands}");
                }
            }
        };

        #endregion
    }
}
