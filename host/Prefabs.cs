// Host program that plays the engine's part (a stand-in for the Unity editor's scenes and prefabs): the prefab builders, one for every path the code loads.
using SmoothMoves;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Every prefab here is built in code as a factory delegate registered under its load path.
    /// Host.Setup calls Register before the first scene is loaded, so all the factories are in
    /// place by then.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>Effects that play once and stay (nothing in the game destroys them).</summary>
        public static readonly string[] Effects =
        {
            "Die_smalll", "Die_big",
            "M01damage", "M04damage", "M07damage", "M10damage", "M13damage", "M16damage", "M19damage", "M22damage", "M26damage", "M30damage",
            "Hitef00", "Hitef01", "Hitef02",
            "Hero03AtkEffect", "Hero03Skill00Effect", "Hero03Skill01Effect",
            "M39ef",
        };

        public static void Register()
        {
            // Kinds 0 through 38 inclusive give 39 monster paths. "D2" pads to two digits, so kind
            // 5 registers as "Prefabs/M05". Kind 39 is the gold bat, which is registered on its
            // own below.
            for (int kind = 0; kind <= 38; kind++)
            {
                // A C# for loop shares one variable across all iterations. Without this copy,
                // every lambda would see the final value 39 once the loop had finished.
                int k = kind;
                Engine.RegisterPrefab("Prefabs/M" + k.ToString("D2"), () => Monster(k));
            }
            // M39 follows on from the monster numbering but is built by GoldBat, not by Monster.
            Engine.RegisterPrefab("Prefabs/M39", GoldBat);
            Engine.RegisterPrefab("Prefabs/Coin", Coin);
            Engine.RegisterPrefab("Prefabs/HeroGrave", HeroGrave);
            Engine.RegisterPrefab("Prefabs/ReviveFeather", ReviveFeather);
            Engine.RegisterPrefab("Prefabs/Hero00Bunsin", Clone);
            Engine.RegisterPrefab("Prefabs/Bossattack", Meteor);
            Engine.RegisterPrefab("Prefabs/GameOverAnim", GameOver);
            Engine.RegisterPrefab("Prefabs/Land00", () => Land("Land00"));
            Engine.RegisterPrefab("Prefabs/Land01", () => Land("Land01"));
            foreach (string effect in Effects)
            {
                // Each lambda captures its own name, so each effect path builds an object that
                // carries that same name.
                string name = effect;
                Engine.RegisterPrefab("Prefabs/" + name, () => Effect(name));
            }

            // Panel paths live under "Panel/" and are matched exactly as written, spelling
            // included.
            Engine.RegisterPrefab("Panel/PanelMessagebox", Messagebox);
            Engine.RegisterPrefab("Panel/PanelWaveStart", WaveStart);
            Engine.RegisterPrefab("Panel/PanelWarning", Warning);
            Engine.RegisterPrefab("Panel/PanelResult", Result);
            Engine.RegisterPrefab("Panel/PanelResultFailed", ResultFailed);
            Engine.RegisterPrefab("Panel/PanelResultFailedHell", ResultFailedHell);
            Engine.RegisterPrefab("Panel/PanelTutorial", Tutorial);
            Engine.RegisterPrefab("Panel/PanelTutorialGoldBat", TutorialGoldBat);
            Engine.RegisterPrefab("Panel/PanelBonusGame", BonusGame);
            Engine.RegisterPrefab("Panel/PanelQueryInvetory", QueryInventory);
            // These three panels have no script of their own and differ only in name and text.
            Engine.RegisterPrefab("Panel/PanelMoreGame", () => ClosingPanel("PanelMoreGame", "More games"));
            Engine.RegisterPrefab("Panel/PanelBossAppear", () => ClosingPanel("PanelBossAppear", "Boss"));
            Engine.RegisterPrefab("Panel/PanelAdsReward", () => ClosingPanel("PanelAdsReward", "Reward"));
        }

        // ---------------------------------------------------------------- battle objects

        /// <summary>Monster kind 0..38: tagged Mob, a collider, GEnemy, its animation on a child and an HP bar.</summary>
        static GameObject Monster(int kind)
        {
            // The object name matches the load path, so kind 7 is named "M07".
            string name = "M" + kind.ToString("D2");
            GameObject root = Build.Obj(name, null, 0, 0, 0, true, "Mob");
            BoxCollider box = root.AddComponent<BoxCollider>();
            // Kinds 33 to 38 get a 120-unit box and all others 60. The center is lifted by half
            // the size, so the box stands on the origin: for kind 35 it spans y 0 to 120.
            int size = kind >= 33 ? 120 : 60;
            box.center = new Vector3(0, size / 2, 0);
            box.size = new Vector3(size, size, 1);
            GEnemy enemy = root.AddComponent<GEnemy>();
            enemy.kind = kind;
            // The animation sits on a child, "M07Anim" for kind 7. GEnemy reaches it through mAnim
            // rather than finding it on its own object.
            enemy.mAnim = Build.Anim(Build.Obj(name + "Anim", root.transform), Clips.Monster());
            // The HP bar floats 10 units above the top of the box. That puts it at y 70 for a
            // 60-unit box and at y 130 for a 120-unit box.
            GameObject bar = Build.Obj(name + "HP", root.transform, 0, size + 10);
            Build.Anim(bar, Clips.ProgressBar());
            // The bar object gets its three clips first, and then GProgressBar is added beside
            // them.
            enemy.m_hpGage = bar.AddComponent<GProgressBar>();
            return root;
        }

        /// <summary>The gold bat: flies across; a tap plays "die", whose end pays out.</summary>
        static GameObject GoldBat()
        {
            // Unlike the monsters, the bat has no "Mob" tag.
            GameObject root = Build.Obj("M39");
            BoxCollider box = root.AddComponent<BoxCollider>();
            box.size = new Vector3(100, 80, 1);
            GGoldMob bat = root.AddComponent<GGoldMob>();
            // "fly" loops every 0.5 s. "die" is a one-shot that fires EndAnimation at 1 s.
            bat.mAnim = Build.Anim(Build.Obj("M39Anim", root.transform), Build.Loop("fly", 0.5f), Build.OneShot("die", 1f));
            bat.m_shadow = Build.Obj("M39Shadow", root.transform);
            return root;
        }

        /// <summary>A coin: GCoin and its animation on one object; the drop's end makes it collectable.</summary>
        static GameObject Coin()
        {
            GameObject root = Build.Obj("Coin");
            // Here the animation sits on the root itself, not on a child. "drop" fires
            // EndAnimation at 0.5 s.
            Build.Anim(root, Build.OneShot("drop", 0.5f));
            root.AddComponent<GCoin>();
            return root;
        }

        static GameObject HeroGrave()
        {
            // This is a bare object whose only component is GHeroGrave.
            GameObject root = Build.Obj("HeroGrave");
            root.AddComponent<GHeroGrave>();
            return root;
        }

        static GameObject ReviveFeather()
        {
            GameObject root = Build.Obj("ReviveFeather");
            // There is no script here, only a 2.4 s "fall" one-shot that ends with EndAnimation.
            Build.Anim(root, Build.OneShot("fall", 2.4f));
            return root;
        }

        /// <summary>The player's hero's clone: a GPlayer that needs only its animation.</summary>
        static GameObject Clone()
        {
            // The "Army" tag is what makes Host.Describe list a clone with its HP and clip.
            GameObject root = Build.Obj("Hero00Bunsin", null, 0, 0, 0, true, "Army");
            GPlayer clone = root.AddComponent<GPlayer>();
            // The clone gets the hero's full clip set on a child, including every skill clip.
            clone.mAnim = Build.Anim(Build.Obj("Hero00BunsinAnim", root.transform), Clips.Player());
            return root;
        }

        /// <summary>The boss's meteor: it hits at "Sound1" and goes at "EndAnimation".</summary>
        static GameObject Meteor()
        {
            GameObject root = Build.Obj("Bossattack");
            // Sound1 fires at 0.6 s and EndAnimation at 1 s. The animation is on the root and is
            // handed to GMeteo through mAnim.
            BoneAnimation anim = Build.Anim(root, new Clip("fall", 1f, false, (0.6f, "Sound1"), (1f, "EndAnimation")));
            GMeteo meteo = root.AddComponent<GMeteo>();
            meteo.mAnim = anim;
            return root;
        }

        static GameObject GameOver()
        {
            GameObject root = Build.Obj("GameOverAnim");
            // The "gameover" one-shot runs for 2 s and is added before GameOverAnim.
            Build.Anim(root, Build.OneShot("gameover", 2f));
            root.AddComponent<GameOverAnim>();
            return root;
        }

        static GameObject Land(string name)
        {
            // Land objects are bare and tagged "Land", and they differ only by name.
            return Build.Obj(name, null, 0, 0, 0, true, "Land");
        }

        static GameObject Effect(string name)
        {
            GameObject root = Build.Obj(name);
            // Every effect gets the same 0.5 s "play" one-shot.
            Build.Anim(root, Build.OneShot("play", 0.5f));
            return root;
        }

        // ---------------------------------------------------------------- panels

        static GameObject Messagebox()
        {
            GameObject root = Build.Panel("PanelMessagebox");
            UIPanelMessagebox box = root.AddComponent<UIPanelMessagebox>();
            Transform t = root.transform;
            // The back sprite is 500 by 300, centered on the panel.
            Build.Sprite("MessageBack", t, "messagebox", 0, 0, 500, 300);
            // The message label starts empty.
            box.m_strText = Build.Label("MessageText", t, "", 0, 40, 460, 160);
            // OK sits centered at y -100, with Yes and No at x -120 and 120 on the same row. All
            // three are built active. Each button's sprite is "btn_" plus its name, for example
            // "btn_BtnOK".
            box.m_BtnOK = Build.Button("BtnOK", t, 0, -100, 160, 60, "OK");
            box.m_BtnYes = Build.Button("BtnYes", t, -120, -100, 160, 60, "Yes");
            box.m_BtnNo = Build.Button("BtnNo", t, 120, -100, 160, 60, "No");
            return root;
        }

        static GameObject WaveStart()
        {
            GameObject root = Build.Panel("PanelWaveStart");
            // The 2 s "show" one-shot ends with EndAnimation. It is added before UIPanelWaveStart,
            // on the same object.
            Build.Anim(root, Build.OneShot("show", 2f));
            UIPanelWaveStart panel = root.AddComponent<UIPanelWaveStart>();
            panel.m_strWave = Build.Label("WaveText", root.transform, "", 0, 0, 400, 80);
            return root;
        }

        static GameObject Warning()
        {
            GameObject root = Build.Panel("PanelWarning");
            Build.Anim(root, Build.OneShot("show", 2f));
            root.AddComponent<UIPanelWarning>();
            // The warning label is fixed text and no script field points at it.
            Build.Label("WarningText", root.transform, "WARNING", 0, 0, 400, 80);
            return root;
        }

        static GameObject Result()
        {
            GameObject root = Build.Panel("PanelResult");
            UIPanelResult panel = root.AddComponent<UIPanelResult>();
            Transform t = root.transform;
            Build.Sprite("ResultBack", t, "result_back", 0, 0, 600, 450);
            panel.m_strKillCount = Build.Label("KillCount", t, "", 100, 120, 200, 40);
            panel.m_strClearTime = Build.Label("ClearTime", t, "", 100, 60, 200, 40);
            panel.m_strClearBonusGold = Build.Label("ClearBonusGold", t, "", 100, 0, 200, 40);
            // The Video container sits at y -80 and its button at local x -120, so the button
            // lands at (-120, -80) in panel space. m_obVideo holds the container, so deactivating
            // it hides the button along with it.
            GameObject video = Build.Obj("Video", t, 0, -80);
            panel.m_obVideo = video;
            panel.m_BtnVideo = Build.Button("BtnVideo", video.transform, -120, 0, 200, 70, "Video");
            panel.m_BtnNext = Build.Button("BtnNext", t, 150, -170, 160, 60, "Next");
            return root;
        }

        static GameObject ResultFailed()
        {
            GameObject root = Build.Panel("PanelResultFailed");
            UIPanelResultFailed panel = root.AddComponent<UIPanelResultFailed>();
            Transform t = root.transform;
            Build.Sprite("FailedBack", t, "failed_back", 0, 0, 600, 450);
            // Title and Retry share the bottom row at y -150, and the video button sits above them
            // at y -50.
            panel.m_BtnGoLobby = Build.Button("BtnGoLobby", t, -150, -150, 200, 70, "Title");
            panel.m_BtnRetry = Build.Button("BtnRetry", t, 150, -150, 200, 70, "Retry");
            panel.m_BtnVideo = Build.Button("BtnVideo", t, 0, -50, 200, 70, "Video");
            return root;
        }

        static GameObject ResultFailedHell()
        {
            GameObject root = Build.Panel("PanelResultFailedHell");
            UIPanelResultFailedHell panel = root.AddComponent<UIPanelResultFailedHell>();
            Transform t = root.transform;
            Build.Sprite("FailedHellBack", t, "failed_hell_back", 0, 0, 600, 450);
            panel.m_strCurKillCount = Build.Label("CurKillCount", t, "", 100, 120, 200, 40);
            panel.m_strCurGetGold = Build.Label("CurGetGold", t, "", 100, 60, 200, 40);
            panel.m_strTopScore = Build.Label("TopScore", t, "", 100, 0, 200, 40);
            // The field takes the sprite's GameObject, not the UISprite component.
            panel.m_newTopScore = Build.Sprite("NewTopScore", t, "new_top_score", -150, 0, 120, 60).gameObject;
            panel.m_BtnGoTitle = Build.Button("BtnGoTitle", t, -150, -150, 200, 70, "Title");
            panel.m_BtnRetry = Build.Button("BtnRetry", t, 150, -150, 200, 70, "Retry");
            return root;
        }

        /// <summary>
        /// There is one entry per tutorial step, indexed by step number. Step 7's text is empty.
        /// </summary>
        static readonly string[] TutorialTexts =
        {
            "Protect the guarder from the monsters.",
            "A monster is coming.",
            "The monster is close to the guarder.",
            "Touch the monster to attack it.",
            "Well done.",
            "Now draw a circle around the hero to spin.",
            "The tutorial is over.",
            "",
        };

        /// <summary>The tutorial: eight step prompts (steps 0..6 each with its next button) and the spin notice.</summary>
        static GameObject Tutorial()
        {
            GameObject root = Build.Panel("PanelTutorial");
            UIPanelTutorial panel = root.AddComponent<UIPanelTutorial>();
            Transform t = root.transform;
            // There are eight step objects, but only seven next buttons, because step 7 has none.
            panel.m_BtnStep = new GameObject[8];
            GameObject[] next = new GameObject[7];
            for (int i = 0; i < 8; i++)
            {
                // Every step starts inactive.
                GameObject step = Build.Obj("TutorialStep" + i, t, 0, 0, 0, false);
                Build.Label("TutorialText" + i, step.transform, TutorialTexts[i], 0, 100, 600, 80);
                // For i equal to 7 the step gets only its label.
                if (i < 7) next[i] = Build.Button("BtnNext" + i, step.transform, 300, -200, 160, 60, "Next");
                panel.m_BtnStep[i] = step;
            }
            // The seven buttons are copied from the array into their separate fields, so next[0]
            // becomes m_BtnNext0.
            panel.m_BtnNext0 = next[0];
            panel.m_BtnNext1 = next[1];
            panel.m_BtnNext2 = next[2];
            panel.m_BtnNext3 = next[3];
            panel.m_BtnNext4 = next[4];
            panel.m_BtnNext5 = next[5];
            panel.m_BtnNext6 = next[6];
            // The spin notice also starts inactive, with its own OK button under it.
            GameObject notice = Build.Obj("NoticRotat", t, 0, 0, 0, false);
            Build.Label("NoticRotatText", notice.transform, "Draw a circle to spin!", 0, 100, 600, 80);
            panel.m_BtnNoticRotat = Build.Button("BtnNoticRotat", notice.transform, 300, -200, 160, 60, "OK");
            panel.m_ObjNoticRotat = notice;
            return root;
        }

        static GameObject TutorialGoldBat()
        {
            GameObject root = Build.Panel("PanelTutorialGoldBat");
            UIPanelTutorialGoldBat panel = root.AddComponent<UIPanelTutorialGoldBat>();
            Build.Label("GoldBatText", root.transform, "Tap the gold bat for gold!", 0, 60, 500, 80);
            panel.m_BtnClose = Build.Button("BtnClose", root.transform, 0, -120, 160, 60, "OK");
            return root;
        }

        static GameObject BonusGame()
        {
            GameObject root = Build.Panel("PanelBonusGame");
            UIPanelBonusGame panel = root.AddComponent<UIPanelBonusGame>();
            Build.Label("BonusText", root.transform, "Bonus", 0, 60, 500, 80);
            panel.m_BtnNext = Build.Button("BtnNext", root.transform, 0, -120, 160, 60, "Next");
            return root;
        }

        static GameObject QueryInventory()
        {
            GameObject root = Build.Panel("PanelQueryInvetory");
            // This panel carries only its script, with no widgets.
            root.AddComponent<UIPanelQueryInvetory>();
            return root;
        }

        /// <summary>A panel with no script: a text and a close button that hides it.</summary>
        static GameObject ClosingPanel(string name, string text)
        {
            GameObject root = Build.Panel(name);
            Build.Label(name + "Text", root.transform, text, 0, 60, 500, 80);
            // The button targets its own panel with state false, so clicking it hides the panel
            // that holds it.
            Build.ActivateButton("BtnClose", root.transform, 0, -120, root, false, "Close");
            return root;
        }
    }
}
