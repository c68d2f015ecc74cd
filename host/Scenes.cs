// Host program that plays the engine's part (a stand-in for the Unity editor's scenes and prefabs): the scene builders, one a scene, each creating the objects its script needs.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Seven scene names are each tied to a builder that creates the scene's state object, adds the
    /// scene script to it, and fills that script's public fields with the objects it uses. Register
    /// passes the name and builder pairs to Engine. The builders share no state, and each one uses
    /// only the objects it creates itself.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Each name is the key its builder is registered under. A scene loaded under a name not
        /// listed here gets no builder from this class.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("GameLogo", BuildLogo);
            Engine.RegisterScene("GameTitle", BuildTitle);
            Engine.RegisterScene("GamePrologue", BuildPrologue);
            Engine.RegisterScene("GameLobby", BuildLobby);
            Engine.RegisterScene("GameRuns", BuildRuns);
            Engine.RegisterScene("GameEnding", BuildEnding);
            Engine.RegisterScene("GameToChange", BuildToChange);
        }

        // ---------------------------------------------------------------- GameLogo
        static void BuildLogo()
        {
            // Every builder begins with Build.GameState() and adds its scene script to that
            // object, so the script and its effect audio source sit on one object.
            GameObject state = Build.GameState();
            GameLogo logo = state.AddComponent<GameLogo>();
            logo.m_audioSource = Build.Audio(state);
            logo.m_audioClips = Build.AudioClips("logo");

            // Logo keeps only the UI camera in m_cameras, while Title also adds its viewport
            // camera.
            Camera ui = Build.UIRoot();
            logo.m_cameras = new Camera[] { ui };
            Build.Sprite("Logo", ui.transform, "logo", 0, 0, 512, 256);

            // The AdMob object has no parent and, like the other objects built with a false flag,
            // is kept only through the field set below.
            GameObject admob = Build.Obj("AdMob", null, 0, 0, 0, false);
            admob.AddComponent<AdMobManager>();
            logo.m_objAdmob = admob;
        }

        // ---------------------------------------------------------------- GameTitle
        static void BuildTitle()
        {
            GameObject state = Build.GameState();
            GameTitle title = state.AddComponent<GameTitle>();
            // Title passes a clip name to Build.Audio, while Logo and Lobby pass none.
            title.m_audioSource = Build.Audio(state, "bgm_title");
            title.m_audioClips = Build.AudioClips("button00", "click_none");

            Camera ui = Build.UIRoot();
            Transform t = ui.transform;

            // The 3D viewport camera: NGUI's UIViewport fits its rect between two markers seen by the UI camera.
            GameObject vpObj = Build.Obj("ViewportCamera", null, 0, 0, -10);
            // NameToLayer looks the layer up by name at run time, so the project must define
            // GUI3DViewport.
            vpObj.layer = LayerMask.NameToLayer("GUI3DViewport");
            Camera vpCam = vpObj.AddComponent<Camera>();
            vpCam.orthographicSize = 1f;
            UIViewport viewport = vpObj.AddComponent<UIViewport>();
            viewport.sourceCamera = ui;
            // The two markers sit at (-240, 160) and (240, -160) under the UI root, which spans a
            // 480 by 320 box centred on the UI origin.
            viewport.topLeft = Build.Obj("ViewportTopLeft", t, -240, 160).transform;
            viewport.bottomRight = Build.Obj("ViewportBottomRight", t, 240, -160).transform;
            // The UI camera comes first, then the viewport camera.
            title.m_cameras = new Camera[] { ui, vpCam };

            Build.Sprite("TitleBack", t, "title_back", 0, 0, 960, 640);
            title.m_modeSprite = Build.Sprite("Mode", t, "title_normal", 0, 180, 300, 80);
            // The version label starts with empty text.
            title.m_strVersion = Build.Label("Version", t, "", 400, -300, 120, 30);

            // At 960 by 640 and centred at the origin, this button covers the same rectangle as
            // TitleBack, so a touch anywhere on the screen lands on it.
            title.m_BtnPressAnyTab = Build.Button("BtnPressAnyTab", t, 0, 0, 960, 640);
            title.m_pressanyTab = Build.Sprite("PressAnyTab", t, "press_any_tab", 0, -200, 300, 60);

            // The mode and option buttons go under Main, but BtnMoreGame is parented to the UI
            // root, so whatever GameTitle does with m_objMain leaves it alone.
            GameObject main = Build.Obj("Main", t);
            title.m_objMain = main;
            title.m_BtnNormalGame = Build.Button("BtnNormalGame", main.transform, -150, -150, 220, 80, "Normal");
            title.m_BtnHellGame = Build.Button("BtnHellGame", main.transform, 150, -150, 220, 80, "Hell");
            // The lock sprite is a child of the Hell button, so it is placed relative to that
            // button and goes with it.
            title.m_objHellLock = Build.Sprite("HellLock", title.m_BtnHellGame.transform, "hell_lock", 0, 0, 60, 60).gameObject;
            title.m_BtnOption = Build.Button("BtnOption", main.transform, -420, 270, 80, 80);
            title.m_BtnMoreGame = Build.Button("BtnMoreGame", t, 420, 270, 80, 80);

            GameObject option = Build.Panel("PanelOption", t, false);
            title.m_panelOption = option;
            Transform o = option.transform;
            Build.Sprite("OptionBack", o, "option_back", 0, 0, 500, 400);
            title.m_BtnOptionEffSound = Build.Button("BtnOptionEffSound", o, 0, 100, 300, 70, "Sound");
            title.m_objDisableEffSound = Build.Sprite("DisableEffSound", title.m_BtnOptionEffSound.transform, "option_off", 120, 0, 50, 50).gameObject;
            title.m_BtnOptionBGM = Build.Button("BtnOptionBGM", o, 0, 20, 300, 70, "Music");
            title.m_objDisableBGM = Build.Sprite("DisableBGM", title.m_BtnOptionBGM.transform, "option_off", 120, 0, 50, 50).gameObject;
            title.m_BtnOptionBattery = Build.Button("BtnOptionBattery", o, 0, -60, 300, 70, "Battery");
            title.m_objDisableBattery = Build.Sprite("DisableBattery", title.m_BtnOptionBattery.transform, "option_off", 120, 0, 50, 50).gameObject;
            // The 60 by 60 close button centred at (220, 170) spans x 190..250 and y 140..200,
            // which lies in the top-right corner of the 500 by 400 back that ends at (250, 200).
            title.m_BtnHideOptionPanel = Build.Button("BtnHideOptionPanel", o, 220, 170, 60, 60);
        }

        // ---------------------------------------------------------------- GamePrologue
        static void BuildPrologue()
        {
            GameObject state = Build.GameState();
            GamePrologue prologue = state.AddComponent<GamePrologue>();
            prologue.m_audioSource = Build.Audio(state);
            prologue.m_audioClips = Build.AudioClips("button00");
            // The music plays from its own BGM object, apart from the effect source on the state
            // object.
            prologue.m_bgm = Build.Audio(Build.Obj("BGM"), "bgm_prologue");

            Camera ui = Build.UIRoot();
            Transform t = ui.transform;
            prologue.m_objScene = new GameObject[2];
            prologue.m_BtnNext = new GameObject[2];
            // Both arrays are filled at the same index, so m_objScene[i] holds its own
            // m_BtnNext[i].
            for (int i = 0; i < 2; i++)
            {
                GameObject scene = Build.Obj("PrologueScene" + i, t);
                // With D2 formatting, the art names come out as prologue_00 and prologue_01.
                Build.Sprite("PrologueArt" + i, scene.transform, "prologue_" + i.ToString("D2"), 0, 0, 960, 640);
                prologue.m_objScene[i] = scene;
                // Both next buttons are named BtnNext and are told apart only by their parent
                // scene object.
                prologue.m_BtnNext[i] = Build.Button("BtnNext", scene.transform, 380, -260, 160, 60, "Next");
            }
            prologue.m_bannerTop = Build.Obj("BannerTop", t);
        }

        // ---------------------------------------------------------------- GameLobby
        static void BuildLobby()
        {
            GameObject state = Build.GameState();
            GameLobby lobby = state.AddComponent<GameLobby>();
            lobby.m_audioSource = Build.Audio(state);
            lobby.m_audioClips = Build.AudioClips("movecoin");
            lobby.m_bgm = Build.Audio(Build.Obj("BGM"));

            Camera ui = Build.UIRoot();
            Transform t = ui.transform;
            lobby.m_cameras = new Camera[] { ui };

            // The two purchase listeners are stored Android first, then iOS, and only the Android
            // one gets a GoogleIABEventListener.
            GameObject android = Build.Obj("PurchaseListenerAndroid", null, 0, 0, 0, false);
            android.AddComponent<GoogleIABEventListener>();
            GameObject ios = Build.Obj("PurchaseListenerIOS", null, 0, 0, 0, false);
            lobby.m_objPurchaseListener = new GameObject[] { android, ios };

            GameObject panel = Build.Panel("PanelLobby", t);
            UIPanelLobby panelLobby = panel.AddComponent<UIPanelLobby>();
            lobby.m_panelLobby = panelLobby;
            GameObject banner = Build.Obj("BannerTop", panel.transform);
            panelLobby.m_bannerTop = banner;
            Build.Sprite("CoinIcon", banner.transform, "coin", -100, 270, 40, 40);
            panelLobby.m_strCoin = Build.Label("Coin", banner.transform, "", 0, 270, 200, 40);

            GameObject battle = Build.Button("BtnBattle", panel.transform, 330, -250, 240, 90, "Battle");
            // NGUI's UIButtonMessage sends functionName to target when clicked, so GameLobby on
            // the state object must have a method named exactly onClickExitLobby. Renaming it
            // breaks the button without any compile error.
            UIButtonMessage msg = battle.AddComponent<UIButtonMessage>();
            msg.target = state;
            msg.functionName = "onClickExitLobby";

            lobby.m_BtnQueryInventory = Build.Button("BtnQueryInventory", panel.transform, -380, -250, 160, 60, "Restore");

            // The cash shop: opened by BtnCash, closed by its own close button.
            GameObject cash = Build.Panel("PanelCash", t, false);
            UIPanelCash panelCash = cash.AddComponent<UIPanelCash>();
            Build.Sprite("CashBack", cash.transform, "cash_back", 0, 0, 700, 500);
            // The loop places the buy buttons at y = 160 - i * 80, which gives 160, 80, 0, -80 and
            // -160, with the labels Gold 0 to Gold 4.
            panelCash.m_BtnBuy = new GameObject[5];
            for (int i = 0; i < 5; i++)
                panelCash.m_BtnBuy[i] = Build.Button("BtnBuy" + i, cash.transform, 0, 160 - i * 80, 400, 70, "Gold " + i);
            // At y -240, the note sits below the last buy button at -160.
            panelCash.m_strRemoveADCash = Build.Label("RemoveADCash", cash.transform, "Any purchase removes ads", 0, -240, 400, 30).gameObject;
            // The close button is a child of the cash panel, and the open button is a child of the
            // lobby panel. Both are given the same cash panel, with false and true.
            Build.ActivateButton("BtnCloseCash", cash.transform, 320, 220, cash, false);
            Build.ActivateButton("BtnCash", panel.transform, 380, 270, cash, true, "Cash");

            GameObject loading = Build.Obj("Loading", t, 0, 0, 0, false);
            Build.Sprite("LoadingIcon", loading.transform, "loading", 0, 0, 100, 100);
            lobby.m_loading = loading;
        }

        // ---------------------------------------------------------------- GameRuns
        static void BuildRuns()
        {
            GameObject state = Build.GameState();
            GameRuns runs = state.AddComponent<GameRuns>();
            runs.m_audioSource = Build.Audio(state);
            // These 19 names fill m_audioClips in this order, with cointake at index 0 and
            // button00 at index 18.
            runs.m_audioClips = Build.AudioClips("cointake", "goldbat", "damage00", "damage01", "damage02", "damage03", "damage04",
                "damage05", "damage06", "tonado", "bigatk", "bunsin", "rotat", "revival", "pong", "herodie", "goldbox", "bossattack", "button00");
            runs.m_audioBGM = Build.Audio(Build.Obj("BGM"));

            // No field keeps the Stage object, so GStage has to find what it needs on its own.
            Build.Obj("Stage").AddComponent<GStage>();

            // UI: root, camera and the battle HUD.
            Camera ui = Build.UIRoot();
            Transform t = ui.transform;
            runs.m_camera = new Camera[] { ui };
            GameObject main = Build.Panel("PanelMain", t);
            runs.m_panelMain = main;
            Transform m = main.transform;

            // Unlike the hell counters, the total gold label starts as "0".
            runs.m_strTotalGold = Build.Label("TotalGold", m, "0", 0, 290, 200, 40);
            runs.m_strHellCurrentKillNum = Build.Label("HellCurrentKillNum", m, "", -200, 290, 160, 40);
            GameObject hellTop = Build.Obj("HellTopKill", m, 200, 290);
            runs.m_objHellTopKill = hellTop;
            runs.m_strHellTopKillNum = Build.Label("HellTopKillNum", hellTop.transform, "", 0, 0, 160, 40);
            runs.m_tWarning = Build.Sprite("Warning", m, "warning", 0, 150, 400, 80, false).gameObject;
            runs.m_holyGrace = Build.Sprite("HolyGraceIcon", m, "holygrace", -430, 90, 40, 40).gameObject;

            runs.m_BtnPause = Build.Button("BtnPause", m, 430, 280, 60, 60);
            // The four arrays run in parallel, each sized 3, so index i refers to the same skill
            // button in every array.
            runs.m_BtnSkill = new GameObject[3];
            runs.m_ProgressSkill = new UIProgressBar[3];
            runs.m_LockSkill = new GameObject[3];
            runs.m_strRemainSkillTime = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                // The skill buttons sit at x = 250 + i * 90, which gives 250, 340 and 430 on the
                // row at y -260.
                GameObject btn = Build.Button("BtnSkill" + i, m, 250 + i * 90, -260, 80, 80);
                // A skill is ready only once its cool-down bar is full; GameRuns enables the button then.
                btn.GetComponent<BoxCollider>().enabled = false;
                runs.m_BtnSkill[i] = btn;
                // The bar is placed on the button itself and starts at 0, which matches the
                // disabled collider.
                UIProgressBar bar = btn.AddComponent<UIProgressBar>();
                bar.value = 0f;
                runs.m_ProgressSkill[i] = bar;
                // The lock sprite and the remaining-time label are children of the button and are
                // built with false.
                runs.m_LockSkill[i] = Build.Sprite("LockSkill" + i, btn.transform, "skill_lock", 0, 0, 80, 80, false).gameObject;
                runs.m_strRemainSkillTime[i] = Build.Label("RemainSkillTime" + i, btn.transform, "", 0, 0, 60, 40, false);
            }

            GameObject balloon = Build.Obj("Balloon", m, 0, 0, 0, false);
            runs.m_obBalloon = balloon;
            Build.Sprite("BalloonBack", balloon.transform, "balloon", 0, 0, 240, 80);
            runs.m_strBalloon = Build.Label("BalloonText", balloon.transform, "", 0, 0, 220, 60);

            GameObject pause = Build.Panel("PanelPause", t, false);
            runs.m_panelPause = pause;
            UIPanelPause panelPause = pause.AddComponent<UIPanelPause>();
            Build.Sprite("PauseBack", pause.transform, "pause_back", 0, 0, 400, 300);
            panelPause.m_BtnResume = Build.Button("BtnResume", pause.transform, 0, 0, 220, 80, "Resume");

            GameObject loading = Build.Obj("PanelLoading", t, 0, 0, 0, false);
            runs.m_panelLoading = loading;

            // The heroes, each with its HUD entry (portrait, HP bar, damage flash, revive count-down).
            GameObject hud = Build.Obj("Heroes", m, -430, 250);
            Transform h = hud.transform;

            // All four characters are built with the tag "Army". The player starts at (1050,
            // -900), the guarder 140 above at -760, and Jupalgae and Saojung at -824 on either
            // side, at x 1137 and 983.
            GPlayer player = Build.Obj("Player", null, 1050, -900, 0, true, "Army").AddComponent<GPlayer>();
            // The out arguments are the player's own fields, so Hero writes straight into them.
            Hero(player, Clips.Player(), h, "play_hero00_00", 0, out player.m_shadow, out player.potential, out player.m_portrait,
                out player.m_hpGage, out player.m_objDamaged, out player.m_strReviveTime);
            // The battle camera follows the player: 1 world unit = 1 pixel.
            Camera mainCam = Build.Camera("MainCamera", player.transform, 320f, 0, "MainCamera");
            player.m_camera = mainCam.gameObject;
            runs.m_mainCamera = mainCam;
            runs.player = player;

            // The guarder is built by hand rather than through Hero. Its fields differ: it has a
            // holy-grace animation and a barrier label, but no shadow, potential or revive label,
            // and no field keeps its portrait.
            GameObject guarderObj = Build.Obj("Guarder", null, 1050, -760, 0, true, "Army");
            GGuarder guarder = guarderObj.AddComponent<GGuarder>();
            guarder.mAnim = Build.Anim(Build.Obj("GuarderAnim", guarderObj.transform), Clips.Guarder());
            GameObject grace = Build.Obj("HolyGrace", guarderObj.transform, 0, 0, 0, false);
            // The holy-grace child starts with false and plays the clip named "loop".
            guarder.m_objHolyGrace = Build.Anim(grace, Build.Loop("loop"));
            Build.Sprite("GuarderPortrait", h, "play_hero01_00", 0, -70, 60, 60);
            guarder.m_hpGage = Build.Slider("GuarderHP", h, 70, -70);
            guarder.m_objDamaged = Build.Sprite("GuarderDamaged", h, "damaged", 0, -70, 60, 60, false).gameObject;
            guarder.m_strBarrierPoint = Build.Label("GuarderBarrier", h, "", 70, -95, 120, 30);
            runs.guarder = guarder;

            GJupalgae jupalgae = Build.Obj("Jupalgae", null, 1137, -824, 0, true, "Army").AddComponent<GJupalgae>();
            Hero(jupalgae, Clips.Jupalgae(), h, "play_hero02_00", -140, out jupalgae.m_shadow, out jupalgae.potential, out jupalgae.m_portrait,
                out jupalgae.m_hpGage, out jupalgae.m_objDamaged, out jupalgae.m_strReviveTime);
            runs.jupalgae = jupalgae;

            GSaojung saojung = Build.Obj("Saojung", null, 983, -824, 0, true, "Army").AddComponent<GSaojung>();
            Hero(saojung, Clips.Saojung(), h, "play_hero03_00", -210, out saojung.m_shadow, out saojung.potential, out saojung.m_portrait,
                out saojung.m_hpGage, out saojung.m_objDamaged, out saojung.m_strReviveTime);
            runs.saojung = saojung;

            // World markers: where a touch sends the hero, and the ring on the picked monster.
            runs.m_movepoint = Build.Obj("MovePoint", null, 0, 0, 0, false);
            GameObject focus = Build.Obj("AttackFocus", null, 0, 0, 0, false);
            runs.m_attackFocus = Build.Anim(focus, Build.Loop("focus"));
        }

        /// <summary>A hero's animation, shadow and potential, and its HUD entry in row y: portrait, HP bar, damage flash, revive count-down.</summary>
        static void Hero(GClient hero, List<Clip> clips, Transform hud, string portrait, float y, out GameObject shadow, out GameObject potential,
            out UISprite portraitSprite, out UISlider hp, out GameObject damaged, out UILabel reviveTime)
        {
            // Every part is named after the hero's object, for example PlayerAnim or JupalgaeHP,
            // which keeps the names of the three heroes' parts distinct.
            string name = hero.gameObject.name;
            // mAnim is set through the GClient type, so Hero works for any GClient subclass.
            hero.mAnim = Build.Anim(Build.Obj(name + "Anim", hero.transform), clips);
            shadow = Build.Obj(name + "Shadow", hero.transform);
            potential = Build.Obj(name + "Potential", hero.transform, 0, 0, 0, false);
            // The portrait, damage flash and revive label all sit at x 0 of row y, stacked over
            // each other, while the HP slider sits to their right at x 70.
            portraitSprite = Build.Sprite(name + "Portrait", hud, portrait, 0, y, 60, 60);
            hp = Build.Slider(name + "HP", hud, 70, y);
            damaged = Build.Sprite(name + "Damaged", hud, "damaged", 0, y, 60, 60, false).gameObject;
            reviveTime = Build.Label(name + "ReviveTime", hud, "", 0, y, 60, 40, false);
        }

        // ---------------------------------------------------------------- GameEnding
        static void BuildEnding()
        {
            GameObject state = Build.GameState();
            GameEnding ending = state.AddComponent<GameEnding>();
            ending.m_audioSource = Build.Audio(state);
            ending.m_audioClips = Build.AudioClips("button00", "Notice");
            ending.m_bgm = Build.Audio(Build.Obj("BGM"), "bgm_ending");

            Camera ui = Build.UIRoot();
            Transform t = ui.transform;
            ending.m_cameras = new Camera[] { ui };
            ending.m_sprite = new GameObject[4];
            // The flag i == 0 is true only for the first sprite, so ending_00 starts shown and
            // ending_01 to ending_03 are created with false.
            for (int i = 0; i < 4; i++)
                ending.m_sprite[i] = Build.Sprite("Ending" + i, t, "ending_" + i.ToString("D2"), 0, 0, 960, 640, i == 0).gameObject;
            GameObject notice = Build.Obj("Notice", t, 0, 0, 0, false);
            Build.Label("NoticeText", notice.transform, "Nightmare mode is open", 0, 0, 500, 60);
            ending.m_objNotic = notice;
            // Next sits bottom right at y -260, and Exit sits top right at y 260 in the same
            // column.
            ending.m_BtnNext = Build.Button("BtnNext", t, 380, -260, 160, 60, "Next");
            ending.m_BtnExit = Build.Button("BtnExit", t, 380, 260, 160, 60, "Exit");
        }

        // ---------------------------------------------------------------- GameToChange
        static void BuildToChange()
        {
            // This scene gets only its state script, with no camera, audio or UI.
            Build.GameState().AddComponent<GameToChange>();
        }
    }
}
