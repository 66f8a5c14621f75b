using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the Bar scene in code, as its scene file would have loaded it: the managers, cameras,
    /// players, the title and each screen it switches to, and every object and prefab that their
    /// fields name (created by Wire), with blank placeholder art. Screens that start hidden start
    /// inactive. Each method that only an EZ GUI button invokes gets a button named after it, which
    /// the ButtonManager navigates.
    /// </summary>
    public static class BarScene
    {
        public static void Build() { new Builder().Bar(); }

        public static void BuildResolutionLoad() { new GameObject("ResolutionLoader", typeof(ResolutionLoader)); }
    }

    class Builder
    {
        /// <summary>How many elements an array field gets; others get DefaultSize.</summary>
        static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
        {
            { "GameManager.P1Life", 10 }, { "GameManager.P2Life", 10 }, { "SettingsSF.hatShelves", 3 },
            { "HatCollection.hatInfo", Enum.GetValues(typeof(eHat)).Length },
        };
        const int DefaultSize = 12;

        /// <summary>Fields that the game sets itself and that start empty in the scene.</summary>
        static readonly HashSet<string> Empty = new HashSet<string>
        {
            "ButtonManager.startButton", "ButtonManager.backButton", "ButtonManager.startButton2", "ButtonManager.backButton2",
            "ButtonManager.popupStartButton", "ButtonManager.popupBackButton", "GameManager.MultiplayerManagerPrefab",
            "ButtonManager.currentButton", "ButtonManager.currentButton2", "GameManager.LastBubble", "Gentlemen.lastHatJumped",
            "HatSelector.lastHat", "Title.currentScreen", "Title.previousScreen",
            "UIButton.scriptWithMethodToInvoke", "ControllerButtons.Left", "ControllerButtons.Right", "ControllerButtons.Up", "ControllerButtons.Down",
        };

        /// <summary>Game objects named by a field that carry a component of the game.</summary>
        static readonly Dictionary<string, Type> Parts = new Dictionary<string, Type>
        {
            { "Title.settings", typeof(SettingsSF) }, { "Title.options", typeof(Options) }, { "Title.multiplayerLobby", typeof(MultiplayerSelect) },
            { "Title.endScore", typeof(EndScore) }, { "Title.tutorial", typeof(Tutorial) }, { "Title.gameOver", typeof(GameOver) },
            { "Title.store", typeof(Store) }, { "Title.storeMobile", typeof(StoreMobile) }, { "Title.credits", typeof(Credits) },
            { "Title.moreGames", typeof(MoreGames) },
        };

        /// <summary>Buttons whose method lives on another screen's component: screen field, target type, method.</summary>
        static readonly (string screen, Type target, string method)[] CrossButtons =
        {
            ("quitPopup", typeof(Title), "CloseQuit"), ("quitPopup", typeof(Title), "Quit"),
            ("ratePopup", typeof(Title), "Rate"), ("ratePopup", typeof(Title), "Feedback"), ("ratePopup", typeof(Title), "CloseRate"),
            ("maxRate", typeof(Title), "RatePrompt"),
            ("credits", typeof(Title), "TitleScreen"), ("moreGames", typeof(Title), "TitleScreen"), ("leaderboardScreen", typeof(Title), "TitleScreen"),
            ("storeMobile", typeof(Title), "BackFromStore"), ("store", typeof(Title), "BackFromStore"), ("settings", typeof(Title), "TitleScreen"),
        };

        /// <summary>Methods that only a button invokes, by the component that has them.</summary>
        static readonly Dictionary<Type, string[]> ButtonMethods = new Dictionary<Type, string[]>
        {
            { typeof(Title), new[] { "Settings", "SettingsLevel", "SettingsHat", "Multi", "Options", "Buy", "Credits", "MoreGames" } },
            { typeof(Options), new[] { "MoveDrag", "MoveButtons", "MoveCorners", "SelectDrag", "SelectPrecise", "Done", "NextRes", "PrevRes", "ApplyRes", "Keep",
                "RemapP1Up", "RemapP1Down", "RemapP1Left", "RemapP1Right", "RemapP1Jump", "RemapP1Quick", "RemapP1Dash", "RemapP1QuickUp", "RemapP1QuickDown", "RemapP1Start",
                "RemapP2Up", "RemapP2Down", "RemapP2Left", "RemapP2Right", "RemapP2Jump", "RemapP2Quick", "RemapP2Dash", "RemapP2QuickUp", "RemapP2QuickDown", "RemapP2Start",
                "ControlsDone", "Default" } },
            { typeof(SettingsSF), new[] { "ModeChallenge", "ModeVersus", "ModeScore", "ArcadeModeScore", "ArcadeModeChallenge", "Level1", "Level2", "Level3", "Level4",
                "Level5", "Level6", "DifficultyBronze", "DifficultySilver", "DifficultyGold", "DifficultyUltra", "BackFromScreenCharacter", "BackFromScreenHat",
                "NextHats", "PreviousHats", "CloseHatEarningMessage" } },
            { typeof(EndScore), new[] { "Retry", "MainMenu", "Tweet", "Facebook" } },
            { typeof(GameOver), new[] { "ConnectionDroppedOkay" } },
            { typeof(MoreGames), new[] { "BringUpOrganTrail" } },
            { typeof(MultiplayerSelect), new[] { "ConnectionAttemptRejected", "Reject", "Accept", "ClosePrompt", "Join1", "Join2", "Join3", "Join4", "Join5", "Offline" } },
            { typeof(Store), new[] { "Pack1", "Pack2", "Pack3", "BuyPack1", "BuyPack2", "BuyPack3", "Back", "Restore" } },
            { typeof(StoreMobile), new[] { "Pack1", "Pack2", "Pack3", "BuyGunn", "BuyPenny", "BuyClements", "BuyOctodad", "BuyRami", "BuyWatson", "BuyDave", "BuyAlex",
                "BuyBen", "BuyJason", "BuyRon", "BuyGentsHats", "BuyAnimalHats", "BuyKingHats", "BuyCannonLevel", "BuyPicnicLevel", "BuyPack1", "BuyPack2", "BuyPack3",
                "Back", "Restore", "Gents", "Hats", "Levels", "Bundles" } },
        };

        /// <summary>Prefabs that no name ending in Prefab marks.</summary>
        static readonly HashSet<string> PrefabNames = new HashSet<string> { "bird", "waveBird", "hawk", "bottle", "dart", "boomerang", "talkyBubble", "luggageHat", "item" };

        /// <summary>What a prefab holds beside its root: root components, then children's.</summary>
        static readonly Dictionary<string, Type[][]> PrefabParts = new Dictionary<string, Type[][]>
        {
            { "creditPrefab", new[] { new[] { typeof(UIListItemContainer) }, new[] { typeof(SpriteText) } } },
            { "creditPrefabPicture", new[] { new[] { typeof(UIListItemContainer) }, new[] { typeof(SpriteText) }, new[] { typeof(MeshRenderer), typeof(PackedSprite) } } },
        };

        /// <summary>What a game object named by such a field holds, as its code reads it: its own components, its child's.</summary>
        static readonly Dictionary<string, (Type[] own, Type[] child)> Holds = new Dictionary<string, (Type[], Type[])>
        {
            { "newArrow", (new[] { typeof(TweenPoint) }, null) }, { "hatSelector", (new[] { typeof(HatSelector) }, null) }, { "readyAI", (new[] { typeof(PackedSprite) }, null) },
            { "readyButton3", (new[] { typeof(UIButton) }, null) }, { "bronzeButton", (new[] { typeof(UIButton) }, null) },
            { "silverButton", (new[] { typeof(UIButton) }, null) }, { "goldButton", (new[] { typeof(UIButton) }, null) },
            { "ultraButton", (new[] { typeof(UIButton) }, null) }, { "hatShelves", (new[] { typeof(HatShelves) }, null) },
            { "ControllerP1", (null, new[] { typeof(SpriteText) }) }, { "ControllerP2", (null, new[] { typeof(SpriteText) }) },
            { "gunn", (null, new[] { typeof(IconButton) }) }, { "clements", (null, new[] { typeof(IconButton) }) },
            { "penny", (null, new[] { typeof(IconButton) }) }, { "watson", (null, new[] { typeof(IconButton) }) },
            { "octodad", (null, new[] { typeof(IconButton) }) }, { "rami", (null, new[] { typeof(IconButton) }) },
            { "king1", (null, new[] { typeof(IconButton) }) }, { "king2", (null, new[] { typeof(IconButton) }) },
            { "king3", (null, new[] { typeof(IconButton) }) }, { "king4", (null, new[] { typeof(IconButton) }) },
            { "king5", (null, new[] { typeof(IconButton) }) }, { "hats", (new[] { typeof(PackedSprite) }, new[] { typeof(UnlockHatText) }) },
            { "levels", (new[] { typeof(PackedSprite) }, null) }, { "modes", (new[] { typeof(PackedSprite) }, null) },
            { "multiDisableButtons", (null, new[] { typeof(PackedSprite) }) }, { "pointer", (null, new[] { typeof(PackedSprite) }) },
            { "pointer2", (null, new[] { typeof(PackedSprite) }) }, { "pauseButton", (new[] { typeof(BoxCollider) }, null) },
            { "Names", (new[] { typeof(SpriteText) }, null) }, { "Characters", (new[] { typeof(SuperSprite) }, null) },
            { "opponentChoice3", (new[] { typeof(SpriteText) }, null) }, { "progress", (new[] { typeof(MyProgressBar) }, null) },
        };

        /// <summary>Objects that the code shows when their time comes: they start hidden.</summary>
        static readonly HashSet<string> StartHidden = new HashSet<string>
        {
            "FirstTime", "Logo", "ScreenCharacter", "ScreenHat", "ScreenLevel", "arcadeModeButtons", "backButton", "beer", "blockButtonSize",
            "blockMove", "blockSelect", "blockSensitivity", "bundleGroup", "connectionLostPopup", "controlsPopup", "currentStar", "currentUnlock",
            "earningMessage", "fancyEnv", "hat", "hatsGroup", "highScore", "levelGroup", "logo", "moreHatsButton", "nameEntry", "newArrow",
            "opponentChoice2", "opponentChoice3", "p2Join", "p2JoinController", "p2JoinWifi", "pauseScreen", "pointer", "prevHatsButton",
            "prompt", "readyAI", "readyButton1", "readyButton3", "readyScreenButton", "rematchButton", "resPopup", "restoreButton",
            "selectedSign", "selectedStar", "storeButton", "storeButton1", "storeButton2", "storeButton3", "textWaiting", "ultraButton",
            "unlocked", "youStacked", "yourScore",
        };

        /// <summary>Parts that sit inside another part of their screen, by the field that names it.</summary>
        static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
        {
            { "SettingsSF.challengeButtons", "ScreenCharacter" }, { "SettingsSF.arcadeModeButtons", "ScreenCharacter" },
        };

        /// <summary>Where a method's button sits inside its screen, by the field that names the part.</summary>
        static readonly Dictionary<string, string> ButtonPlaces = new Dictionary<string, string>
        {
            { "ModeChallenge", "ScreenMode" }, { "ModeVersus", "ScreenMode" }, { "ModeScore", "ScreenMode" },
            { "ArcadeModeScore", "arcadeModeButtons" }, { "ArcadeModeChallenge", "arcadeModeButtons" },
            { "Level1", "ScreenLevel" }, { "Level2", "ScreenLevel" }, { "Level3", "ScreenLevel" }, { "Level4", "ScreenLevel" },
            { "Level5", "ScreenLevel" }, { "Level6", "ScreenLevel" }, { "DifficultyBronze", "challengeButtons" },
            { "DifficultySilver", "challengeButtons" }, { "DifficultyGold", "challengeButtons" }, { "DifficultyUltra", "challengeButtons" },
            { "BackFromScreenCharacter", "ScreenCharacter" }, { "BackFromScreenHat", "ScreenHat" }, { "NextHats", "ScreenHat" },
            { "PreviousHats", "ScreenHat" }, { "CloseHatEarningMessage", "earningMessage" }, { "TitleScreen", "ScreenMode" },
        };

        /// <summary>Field types that the builder leaves alone: the assets' own internals.</summary>
        static readonly Type[] AssetTypes =
        {
            typeof(SpriteRoot), typeof(SpriteBase), typeof(AutoSpriteBase), typeof(PackedSprite), typeof(SuperSprite), typeof(AutoSpriteControlBase),
            typeof(UIButton), typeof(UIScrollKnob), typeof(UIRadioBtn), typeof(UIStateToggleBtn), typeof(UISlider), typeof(UITextField),
            typeof(SpriteText), typeof(iTween), typeof(UIScrollList), typeof(UIListItemContainer), typeof(UIManager),
        };

        readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
        readonly List<Component> toWire = new List<Component>();
        Camera mainCamera, uiCamera;
        Gentlemen player1, player2;

        T Single<T>(string name, bool active = true, params Type[] extra) where T : Component
        {
            return (T)Single(typeof(T), name, active, extra);
        }

        Component Single(Type type, string name, bool active, params Type[] extra)
        {
            GameObject go = new GameObject(name, extra);
            go.SetActive(active);
            Component c = go.AddComponent(type);
            singles[type] = c;
            toWire.Add(c);
            return c;
        }

        public void Bar()
        {
            Single<GameManager>("GameManager", true, typeof(GrayscaleEffect));
            mainCamera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
            mainCamera.tag = "MainCamera";
            mainCamera.orthographicSize = 384f;
            mainCamera.transform.position = new Vector3(0, 0, -100);
            uiCamera = new GameObject("UI Camera", typeof(Camera)).GetComponent<Camera>();
            uiCamera.orthographicSize = 384f;
            Single<AudioManager>("AudioManager");
            Single<UIManager>("UIManager");
            HatCollection hats = Single<HatCollection>("HatCollection");
            hats.hatInfo = Enum.GetValues(typeof(eHat)).Cast<eHat>().Select(h => new HatInfo { hatName = h.ToString(), hatType = h, animFrame = (int)h, requiredHats = 5 }).ToArray();
            Single<CameraManager>("CameraManager");
            Single<TutorialManager>("TutorialManager");
            Single<ScorePlusManager>("ScorePlusManager");
            Single<ButtonManager>("ButtonManager");
            player1 = Player("Player1", false);
            player2 = Player("Player2", true);
            Title title = Single<Title>("Title");
            foreach (var part in Parts)
            {
                string field = part.Key.Split('.')[1];
                typeof(Title).GetField(field).SetValue(title, Single(part.Value, field, false).gameObject);
            }
            foreach (string popup in new[] { "quitPopup", "ratePopup", "attract", "leaderboardScreen" })
                typeof(Title).GetField(popup).SetValue(title, Hidden(popup));
            // The tables live on an object that is always there; their texts are on the leaderboard screen.
            Leaderboards boards = Single<Leaderboards>("Leaderboards");
            boards.names = Texts(title.leaderboardScreen, "name", Leaderboards.TableSize);
            boards.scores = Texts(title.leaderboardScreen, "score", Leaderboards.TableSize);
            for (int i = 0; i < toWire.Count; i++) Wire(toWire[i], toWire[i].gameObject, 0);
            Buttons(title);
            Shelves((SettingsSF)singles[typeof(SettingsSF)]);
        }

        Gentlemen Player(string name, bool ai)
        {
            GameObject go = new GameObject(name, typeof(SuperSprite), typeof(Rigidbody), typeof(BoxCollider));
            go.SetActive(false);
            go.rigidbody.useGravity = false;
            Gentlemen g = go.AddComponent<Gentlemen>();
            g.bP2 = ai;
            if (ai) go.AddComponent<AI>();
            toWire.Add(g);
            return g;
        }

        /// <summary>Each hat shelf holds 20 hat buttons, Hat0 to Hat59 in eHat order.</summary>
        static void Shelves(SettingsSF settings)
        {
            GameObject progressPrefab = Engine.Prefab(new GameObject("progressPrefab", typeof(MyProgressBar)));
            for (int shelf = 0; shelf < settings.hatShelves.Length; shelf++)
                for (int i = 0; i < 20; i++)
                {
                    eHat hat = (eHat)(shelf * 20 + i);
                    GameObject go = new GameObject(hat.ToString(), typeof(MeshRenderer), typeof(BoxCollider));
                    go.transform.parent = settings.hatShelves[shelf].transform;
                    go.AddComponent<UIButton>().methodToInvoke = "SelectHat";
                    MenuHat menuHat = go.AddComponent<MenuHat>();
                    menuHat.hat = hat;
                    menuHat.progressPrefab = progressPrefab;
                }
        }

        static SpriteText[] Texts(GameObject parent, string name, int count)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                GameObject go = new GameObject(name + i, typeof(MeshRenderer), typeof(SpriteText));
                go.transform.parent = parent.transform;
                return go.GetComponent<SpriteText>();
            }).ToArray();
        }

        static GameObject Hidden(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        void Buttons(Title title)
        {
            foreach (var entry in ButtonMethods)
            {
                Component owner = singles[entry.Key];
                foreach (string method in entry.Value) Button(owner.transform, (MonoBehaviour)owner, method);
            }
            foreach (var (screen, target, method) in CrossButtons)
            {
                GameObject parent = (GameObject)typeof(Title).GetField(screen).GetValue(title);
                Button(parent.transform, (MonoBehaviour)singles[target], method);
            }
        }

        static UIButton Button(Transform parent, MonoBehaviour target, string method)
        {
            GameObject go = new GameObject(method);
            MonoBehaviour screen = parent.GetComponent<MonoBehaviour>();
            FieldInfo place = ButtonPlaces.TryGetValue(method, out string part) ? screen?.GetType().GetField(part) : null;
            if (place != null && place.GetValue(screen) is GameObject holder) parent = holder.transform;
            bool first = parent.GetComponentsInChildren<ControllerButtons>(true).Length == 0;
            go.transform.parent = parent;
            UIButton button = go.AddComponent<UIButton>();
            go.AddComponent<ControllerButtons>().bFirstButton = first;
            button.scriptWithMethodToInvoke = target;
            button.methodToInvoke = method;
            go.AddComponent<BoxCollider>();
            Label(go, method);
            return button;
        }

        static void Label(GameObject go, string text)
        {
            GameObject label = new GameObject("Text", typeof(SpriteText));
            label.transform.parent = go.transform;
            label.GetComponent<SpriteText>().Text = text;
        }

        static void Prefab(GameObject go, string name)
        {
            Engine.Prefab(go);
            if (!PrefabParts.TryGetValue(name, out Type[][] parts)) return;
            foreach (Type t in parts[0]) go.AddComponent(t);
            foreach (Type[] child in parts.Skip(1)) new GameObject(child.Last().Name, child).transform.parent = go.transform;
        }

        static bool IsAsset(Type t) { return AssetTypes.Contains(t); }

        static IEnumerable<FieldInfo> SceneFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (IsAsset(t)) yield break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
            }
        }

        /// <summary>Gives every empty field that names a scene object one, under owner.</summary>
        void Wire(object target, GameObject owner, int depth)
        {
            if (depth > 3) return;
            foreach (FieldInfo f in SceneFields(target.GetType()))
            {
                string key = f.DeclaringType.Name + "." + f.Name;
                if (Empty.Contains(key)) continue;
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t.IsArray && (t.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(t.GetElementType())))
                {
                    if (((Array)value).Length > 0) continue;
                    int size = Sizes.TryGetValue(key, out int n) ? n : DefaultSize;
                    Array items = Array.CreateInstance(t.GetElementType(), size);
                    for (int i = 0; i < size; i++) items.SetValue(Make(t.GetElementType(), f.Name + i, owner, depth), i);
                    f.SetValue(target, items);
                }
                else if ((t == typeof(Material) || t == typeof(Texture) || t == typeof(AudioClip)) && value == null)
                {
                    var asset = (UnityEngine.Object)Activator.CreateInstance(t);
                    asset.name = f.Name;
                    f.SetValue(target, asset);
                }
                else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && value as UnityEngine.Object == null)
                    f.SetValue(target, Make(t, f.Name, owner, depth, key));
                else if (value != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !(value is IList) && t != typeof(HatInfo))
                    Wire(value, owner, depth + 1);
            }
        }

        object Make(Type type, string name, GameObject owner, int depth, string key = "")
        {
            if (type == typeof(Camera)) return name.ToLower().Contains("ui") || name.ToLower().Contains("button") ? uiCamera : mainCamera;
            if (type == typeof(Gentlemen)) return name.Contains("2") ? player2 : player1;
            if (singles.TryGetValue(type, out Component single)) return single;
            if (type == typeof(GameObject) && Parts.ContainsKey(key)) return singles[Parts[key]].gameObject;
            GameObject go = new GameObject(name);
            if (name.Contains("Prefab") || name.Contains("prefab") || PrefabNames.Contains(name)) Prefab(go, name);
            else if (Inside.TryGetValue(key, out string part) && owner.GetComponent(key.Split('.')[0]) is Component screen
                && screen.GetType().GetField(part).GetValue(screen) is GameObject holder) go.transform.parent = holder.transform;
            else go.transform.parent = owner.transform;
            if (StartHidden.Contains(name)) go.SetActive(false);
            if (name.Contains("Button") || name.Contains("button"))
            {
                go.AddComponent<BoxCollider>();
                Label(go, "");
            }
            string field = key == "" ? name.TrimEnd("0123456789".ToCharArray()) : key.Split('.')[1];
            if (Holds.TryGetValue(field, out var holds))
            {
                foreach (Type t in holds.own ?? new Type[0]) Add(go, t);
                if (holds.child != null)
                {
                    GameObject child = new GameObject(holds.child[0].Name);
                    child.transform.parent = go.transform;
                    Add(child, holds.child[0], depth);
                }
            }
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(Component) || type == typeof(MonoBehaviour) || type.IsAbstract) return null;

            return go.GetComponent(type) ?? Add(go, type, depth);
        }

        /// <summary>Adds a component, with the renderer that a sprite needs, and wires a game component's fields.</summary>
        Component Add(GameObject go, Type type, int depth = 0)
        {
            if ((typeof(SpriteRoot).IsAssignableFrom(type) || type == typeof(SpriteText)) && go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
            Component c = go.AddComponent(type);
            if (c is MonoBehaviour && !IsAsset(type)) Wire(c, go, depth + 1);
            return c;
        }
    }
}
