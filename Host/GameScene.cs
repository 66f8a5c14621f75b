using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Bar scene's game: what the scene file gives the players, the beer, the thrown items and the
    /// levels, in the game's units (a 1920 x 1080 screen, the floor at y -410). Placeholder art is a
    /// sprite of no picture; colliders are boxes as deep as the scene, since the game is flat.
    /// </summary>
    partial class Builder
    {
        const float PlayerY = -340f, Deep = 1000f;

        void Gameplay(GameManager gm)
        {
            Physics.gravity = new Vector3(0f, -1500f, 0f);
            gm.gameSeconds = 30f;
            gm.beerSpawnDelay = 3f;
            gm.simpleHatSpawnDelay = 6f;
            gm.difficulty = new GameManager.Difficulty
            {
                thrownItemSpawnDelay = 4f, reduceDelayBy = 2f, secondItemScoreRange = new Vector2(20f, 100f), thirdItemScoreRange = new Vector2(40f, 200f),
                secondItemMaxSpawnChance = 0.3f, thirdItemMaxSpawnChance = 0.2f,
            };
            foreach (Gentlemen player in new[] { player1, player2 }) Gentleman(player);

            Box(gm.beer, 40f, 60f, true).transform.position = new Vector3(0f, PlayerY, 0f);
            gm.beer.AddComponent<Drink>();
            GameObject bounds = new GameObject("HatBounds");
            Box(bounds, 100000f, 400f, true).transform.position = new Vector3(0f, -1000f, 0f);

            Item(gm.bottle, typeof(ThrownItem), ThrownItem.eItemType.Primary, -500f, 5f);
            Item(gm.bird, typeof(ThrownItem), ThrownItem.eItemType.Primary, -400f, 0f);
            Item(gm.waveBird, typeof(ThrownItem), ThrownItem.eItemType.Secondary, -550f, 0f);
            Item(gm.boomerang, typeof(Boomerang), ThrownItem.eItemType.Secondary, 450f, 2f);
            Item(gm.dart, typeof(Dart), ThrownItem.eItemType.Third, -700f, 0.5f);
            Item(gm.hawk, typeof(Hawk), ThrownItem.eItemType.Third, -600f, 0.5f);

            Levels(gm);

            TalkyBubble bubble = gm.talkyBubble.AddComponent<TalkyBubble>();
            (bubble.itemSpawnDelay, bubble.lifetime) = (0.7f, 2.5f);
            Sprite(gm.talkyBubble).width = 300f;
            new GameObject("Text", typeof(MeshRenderer), typeof(SpriteText)).transform.parent = gm.talkyBubble.transform;

            var scores = (ScorePlusManager)singles[typeof(ScorePlusManager)];
            ScorePlus plus = scores.scorePlusPrefab.AddComponent<ScorePlus>();
            (plus.speed, plus.length) = (60f, 1f);
            plus.text = new[] { new GameObject("Text", typeof(MeshRenderer), typeof(SpriteText)).GetComponent<SpriteText>() };
            plus.text[0].transform.parent = scores.scorePlusPrefab.transform;
            ((CameraManager)singles[typeof(CameraManager)]).zoomSpeed = 0.1f;
            Instructions(gm.instructions);
            ((TutorialManager)singles[typeof(TutorialManager)]).tutorialGroup = TutorialGroups();
            gm.cutout.time = 1f;
        }

        /// <summary>
        /// The tutorial's steps: the fancy one from state 1, the simple one from state 30, each a
        /// text and the seconds before it moves on by itself (0: only what the player does moves it).
        /// </summary>
        static readonly (int state, string text, float time)[] TutorialSteps =
        {
            (1, "Welcome to the bar, gentleman.", 0f), (2, "A and D walk you left and right.", 4f),
            (3, "Walk onto the beer to stack a hat.", 6f), (4, "Each beer puts another hat on your head.", 3f),
            (5, "The bartender serves more beer. Get it!", 8f), (6, "Rude gentlemen will throw things at your hats.", 3f),
            (7, "Watch for the one shouting at you.", 3f), (8, "He is about to throw a bottle.", 3f),
            (9, "Jump the hat it would hit, and let it fly by.", 4f), (10, "SPACE jumps your hat.", 4f),
            (11, "Another one is coming.", 3f), (12, "Here it comes.", 3f), (13, "Jump now!", 3f),
            (14, "W and S choose which hat jumps.", 4f), (15, "Stack as many hats as you can. Good luck!", 4f),
            (30, "SPACE jumps your hat.", 4f), (31, "A carriage brings luggage, and a hat on top.", 4f),
            (32, "Jump your top hat into the hat on the luggage.", 4f), (33, "Jump!", 3f), (34, "Well caught.", 3f),
            (35, "Catch a hat from each carriage.", 8f), (36, "Watch out for birds.", 3f), (37, "A bird!", 3f),
            (38, "Jump your hat over it.", 4f), (39, "Another bird.", 3f), (40, "Here it comes.", 3f), (41, "Jump!", 3f),
            (42, "W and S choose which hat jumps.", 4f), (43, "Stack as many hats as you can. Good luck!", 4f),
        };

        /// <summary>Where the code reaches a step's group by its place: state 3 at [1], 13 at [8], 9 at [9], 32 at [14], 41 at [20].</summary>
        static TutorialGroup[] TutorialGroups()
        {
            var fixedPlaces = new Dictionary<int, int> { { 1, 3 }, { 8, 13 }, { 9, 9 }, { 14, 32 }, { 20, 41 } };
            var rest = new Queue<int>(TutorialSteps.Select(t => t.state).Where(st => !fixedPlaces.ContainsValue(st)));
            return Enumerable.Range(0, TutorialSteps.Length).Select(i =>
            {
                int state = fixedPlaces.TryGetValue(i, out int st) ? st : rest.Dequeue();
                var step = TutorialSteps.First(t => t.state == state);
                return new TutorialGroup { stateNum = step.state, tutorialText = step.text, time = step.time, textPosition = new Vector3(0f, 300f, -20f),
                    arrows = fixedPlaces.ContainsKey(i) ? 1 : 0, arrow1Direction = TweenPoint.eDirection.Bottom, arrow1Offset = new Vector3(0f, 80f, -10f) };
            }).ToArray();
        }

        /// <summary>
        /// The simple levels: scenery that scrolls past, the cannon that opens the Cannon level, the
        /// carriages with their luggage and the hat to catch on top, and the hats flying by the sky.
        /// A caught hat comes one hat above the stack, so the top hat must jump for it.
        /// </summary>
        static void Levels(GameManager gm)
        {
            foreach (GameObject level in new[] { gm.envLevels[0], gm.envLevels[1] })
                Scenery(level.transform);
            Cannon cannon = new GameObject("Cannon").AddComponent<Cannon>();
            cannon.transform.parent = gm.envLevels[1].transform;
            cannon.cannon1 = Part<PackedSprite>(cannon.transform, "cannon1", new Vector3(-700f, -300f, 0f));
            cannon.cannon2 = Part<PackedSprite>(cannon.transform, "cannon2", new Vector3(-600f, -350f, 0f));
            cannon.hatPrefab = Engine.Prefab(Box(new GameObject("cannonHat"), 60f, 30f, false));
            cannon.hatPrefab.AddComponent<Hat>();
            cannon.hatPrefab.rigidbody.useGravity = true;
            (cannon.cannon1Delay, cannon.cannon1FireDelay, cannon.cannon2Delay, cannon.cannon2FireDelay, cannon.force, cannon.moveDownTime) = (0.5f, 0.3f, 1.5f, 0.5f, 700f, 3f);
            Scenery(cannon.transform);
            foreach (GameObject level in gm.envLevels) level.SetActive(false);

            Carriage carriage = Box(gm.carriagePrefab, 300f, 100f, true).AddComponent<Carriage>();
            carriage.speed = 250f;
            Sprite(gm.luggagePrefab);
            gm.luggagePrefab.AddComponent<Luggage>();
            gm.lHatYOffset = 31f;
            Box(gm.luggageHat, 60f, 30f, true).AddComponent<LuggageHat>();
            HitBox(gm.luggageHat);
            Box(gm.skyHatPrefab, 60f, 30f, true).AddComponent<SkyHat>().speed = 200f;
            HitBox(gm.skyHatPrefab);
        }

        static void Scenery(Transform level)
        {
            ScrollingBackground scenery = Part<ScrollingBackground>(level, "scenery", Vector3.zero);
            (scenery.xDistance, scenery.time) = (1920f, 4f);
        }

        static T Part<T>(Transform parent, string name, Vector3 position) where T : Component
        {
            GameObject go = new GameObject(name);
            if (typeof(SpriteRoot).IsAssignableFrom(typeof(T))) go.AddComponent<MeshRenderer>();
            go.transform.parent = parent;
            go.transform.position = position;
            return go.AddComponent<T>();
        }

        /// <summary>The box that knocks the other player's hat off, inside a hat to catch.</summary>
        static void HitBox(GameObject hat)
        {
            GameObject box = new GameObject("hitbox", typeof(LuggageHatHitBox));
            box.transform.parent = hat.transform;
            BoxCollider collider = box.AddComponent<BoxCollider>();
            (collider.size, collider.isTrigger) = (new Vector3(50f, 20f, Deep), true);
        }

        /// <summary>The instructions' parts sit in Controls, each move and dash line in the controls of its device.</summary>
        static void Instructions(GameManager.Instructions parts)
        {
            foreach (var f in typeof(GameManager.Instructions).GetFields().Where(f => f.Name != "Controls"))
            {
                Transform part = (f.GetValue(parts) as GameObject)?.transform ?? (f.GetValue(parts) as Component)?.transform;
                if (part == null) continue;
                string holder = f.Name.Replace("Move", "Controls").Replace("Dash", "Controls");
                if (f.Name.StartsWith("Touch") && f.Name != "TouchControls") holder = "TouchControls";
                var field = typeof(GameManager.Instructions).GetField(holder);
                part.parent = (field != null && field != f ? (GameObject)field.GetValue(parts) : parts.Controls).transform;
            }
        }

        /// <summary>A player: his body's collider on a child (the beer asks its parent who he is), his hats kept apart from him.</summary>
        void Gentleman(Gentlemen player)
        {
            player.transform.position = new Vector3(player.bP2 ? 120f : -120f, PlayerY, 0f);
            GameObject body = new GameObject("body");
            body.transform.parent = player.transform;
            Box(body, 60f, 140f, false).transform.localPosition = Vector3.zero;
            player.hatParent = new GameObject(player.name + " Hats");
            (player.moveSpeed, player.jumpHeight, player.hatSpeed, player.hatAngleDelta, player.hatYOffset) = (150f, 7.5f, 5f, 0.2f, -264f);
            (player.knockSpeed, player.knockTorque, player.bonusMoveSpeedMax, player.bonusMoveSpeedDegrade) = (20000f, 200f, 150f, 5f);
            player.hatSelector.GetComponent<HatSelector>().gent = player;
            Hat hat = Box(player.hatPrefab, 60f, 30f, true).AddComponent<Hat>();
            hat.speed = 21f;
        }

        static void Item(GameObject prefab, Type type, ThrownItem.eItemType itemType, float speed, float torque)
        {
            ThrownItem item = (ThrownItem)Box(prefab, 30f, 30f, true).AddComponent(type);
            (item.itemType, item.speed, item.torque) = (itemType, speed, torque);
            if (item is Dart)
            {
                // A dart is seen through its child sprite; its SuperSprite plays the dart's kind.
                prefab.AddComponent<SuperSprite>();
                new GameObject("sprite", typeof(MeshRenderer), typeof(PackedSprite)).transform.parent = prefab.transform;
            }
            if (item is Dart || item is Hawk)
            {
                item.trailPrefab = Engine.Prefab(new GameObject("trail", typeof(MeshRenderer), typeof(Trail)));
                item.prelineTrailPrefab = Engine.Prefab(new GameObject("prelineTrail", typeof(MeshRenderer), typeof(Trail)));
            }
        }

        /// <summary>A flat box collider, a body that moves only when it is pushed, and a sprite of no picture.</summary>
        static GameObject Box(GameObject go, float width, float height, bool trigger)
        {
            BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            (box.size, box.isTrigger) = (new Vector3(width, height, Deep), trigger);
            if (go.rigidbody == null) go.AddComponent<Rigidbody>().useGravity = false;
            Sprite(go);
            return go;
        }

        static AutoSpriteBase Sprite(GameObject go)
        {
            if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
            return go.GetComponent<AutoSpriteBase>() ?? go.AddComponent<PackedSprite>();
        }
    }
}
