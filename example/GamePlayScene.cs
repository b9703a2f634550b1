// The host's part: builds the "GamePlay" scene as the engine would read it from the scene file: the
// following camera, the ground, the player, the managers, the battle canvas with its result panels,
// and the enemy prefabs "Enemy/<name>" that the waves load. Each button is named after its handler.
using System;
using Headless;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class GamePlayScene
    {
        static readonly string[] enemies = { "Enemy1Skeleton", "Enemy2Skeleton", "Enemy3Skeleton", "Enemy4Skeleton", "Enemy5Skeleton",
            "Enemy6Skeleton", "Bat", "SpiderC", "SpiderM", "MaokaiM" };

        public static void Build()
        {
            var cam = MainMenuScene.Camera();
            var shake = cam.AddComponent<CameraShake>();
            Set(shake, "magnitudeAttack", 0.2f);
            Set(shake, "magnitudeBuf_Start", 0.4f);
            Set(cam.AddComponent<CameraFollow>(), "speedEndWave", 10f);
            var left = Obj("leftBorderCam", cam.transform).transform;
            var right = Obj("rightBorderCam", cam.transform).transform;
            left.localPosition = new Vector3(-10, 0, 10);
            right.localPosition = new Vector3(10, 0, 10);
            var ground = Obj("Ground", null, typeof(BoxCollider));
            ground.tag = "Ground";
            ground.GetComponent<BoxCollider>().center = new Vector3(500, -0.5f, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(2000, 1, 10);

            var managers = MainMenuScene.Managers().gameObject;
            var play = managers.AddComponent<GamePlayManager>();
            play.leftBorderCam = left;
            play.rightBorderCam = right;
            Set(play, "widthWave", 24f);
            Set(play, "rateDropItem", 0.3f);
            Set(play, "coinPrefab", Coin());
            var pool = managers.AddComponent<PoolManager>();
            Set(pool, "hitSlash", Engine.Prefab(Obj("hitSlash", null, typeof(SpriteRenderer))));
            Set(pool, "timeHitSlash", 0.2f);
            var sound = Obj("SoundManager", null, typeof(SoundManager), typeof(AudioSource));
            Set(sound.GetComponent<SoundManager>(), "m_AudioSource", sound.GetComponent<AudioSource>());
            Obj("audio_BG", sound.transform, typeof(AudioSource));

            Player();
            Canvas();
            if (Resources.Load<GameObject>("Enemy/Enemy1Skeleton") == null) Enemies();
            Example.Build.ItemPrefabs();
            foreach (var root in Engine.Roots) WireAll(root);
        }

        static GameObject Coin()
        {
            var coin = Obj("Coin", null, typeof(Rigidbody), typeof(BoxCollider), typeof(SpriteRenderer), typeof(CoinManager));
            Set(coin.GetComponent<CoinManager>(), "timeLife", 5f);
            return Engine.Prefab(coin);
        }

        static void Player()
        {
            var player = Obj("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource),
                typeof(PlayerStats), typeof(PlayerManager), typeof(PlayerController));
            player.tag = "Player";
            player.transform.position = new Vector3(2, 0, 0);
            player.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            Animated(player, "Player");
            var sword = Obj("Sword", player.transform, typeof(BoxCollider));
            sword.tag = "Sword";
            sword.GetComponent<BoxCollider>().isTrigger = true;
            sword.GetComponent<BoxCollider>().center = new Vector3(1, 1, 0);
            sword.GetComponent<BoxCollider>().size = new Vector3(2.5f, 2, 1);
            sword.SetActive(false);
        }

        static void Canvas()
        {
            var canvas = Ui("Canvas", null, true, typeof(Canvas), typeof(UIGamePlayManager)).transform;
            var ui = canvas.GetComponent<UIGamePlayManager>();
            foreach (var field in new[] { "pop_sizePlayer", "pop_sizeBlock", "pop_sizeEnemy", "pop_sizeCoin", "pop_sizeHealth" }) Set(ui, field, 30);
            Ui("poolParent", canvas);
            foreach (var name in new[] { "floatingText", "floatingTextCrit" })
            {
                var pop = Ui(name, null);
                Label("Text", pop.transform);
                Set(ui, name, Engine.Prefab(pop));
            }

            var game = Ui("UIGamePlay", canvas).transform;
            Controls(game);
            Label("time", game);
            Ui("UIProgressMapBar", game);
            Progress(game);
            Ui("UIBossHeathBar", game, false);
            Ui("bossHealthBar", game, true, typeof(Image));
            Ui("UIWarning", game, false);
            Ui("arrow", game, false);
            var combo = Ui("comboAttack", game, false).transform;
            Label("textComboAttack", combo);
            Button(game, ui, "ShowPausePanel", true);

            var end = Ui("UIEndGame", canvas, false).transform;
            Ui("wingWin", end);
            var mission = Ui("UIMission", end).transform;
            Labels(mission, "listTextMission", 3);
            Stars(mission, "listStarGold");
            Stars(mission, "listStarFailed");
            var infor = Ui("UIInfor", end).transform;
            foreach (var name in new[] { "textChapterName", "textCurLevel", "textExpReward" }) Label(name, infor);
            Ui("imgBarEXP", infor, true, typeof(Image));
            var found = Ui("UIFoundItem", end, false).transform;
            Label("Title", found, "FOUND ITEM");
            var icons = Ui("Icons", found).transform;
            for (int i = 0; i < 8; i++)
            {
                var icon = Ui("Icon" + i, icons, false, typeof(Image)).transform;
                for (int s = 0; s < 5; s++) Ui("Star" + s, icon, false);
            }
            var reward = Ui("UIReward", end, false).transform;
            Label("textCoinReward", reward);
            Label("textGemReward", reward);
            Button(Ui("BtnNextPanel", end).transform, ui, "NextPanelEndGame");
            var main = Ui("BtnMain", end, false).transform;
            foreach (var name in new[] { "GameMenu", "ReplayMap", "NextMap", "SelectMap" }) Button(main, ui, name);
            var rate = Ui("rateGame", end, false, typeof(UIRateGamePlay)).transform;
            var stars = Ui("star", rate).transform;
            for (int i = 0; i < 5; i++) Ui("Star" + i, stars, true, typeof(Image));
            Buttons(rate, rate.GetComponent<UIRateGamePlay>(), "ButtonStar", 5);
            Button(rate, ui, "ButtonRateGame", false);
            Ui("endMap30", end, false);

            var failed = Ui("UIFailedGame", canvas, false).transform;
            foreach (var name in new[] { "textChapterNameFailed", "textCoinRewardFailed", "textGemRewardFailed" }) Label(name, failed);
            Labels(failed, "listTextMissionFailed", 3);
            foreach (var name in new[] { "GameMenu", "ReplayMap" }) Button(failed, ui, name);

            var pause = Ui("UIPauseGame", canvas, false).transform;
            Button(pause, ui, "ShowPausePanel", false);
            Button(pause, ui, "PauseToGameMenu");
            foreach (var (name, handler) in new[] { ("BtnSound", "SoundOn"), ("BtnMusic", "MusicOn") })
            {
                var toggle = Ui(name, pause).transform;
                Button(toggle, ui, handler, false);
                Button(toggle, ui, handler, true);
            }

            var level = Ui("levelUpPanel", canvas, false).transform;
            foreach (var name in new[] { "txtLevel", "txtAttack", "txtHealth", "txtArmor", "txtSkillPoint" }) Label(name, level);
            Button(level, ui, "ShowLevelUp", false);
            MainMenuScene.SelectMap(canvas);
        }

        static void Stars(Transform parent, string name)
        {
            var node = Ui(name, parent).transform;
            for (int i = 0; i < 3; i++) Ui(name + i, node, false);
        }

        static void Controls(Transform game)
        {
            var controls = Ui("UIPlayerController", game, true, typeof(UIPlayerController)).GetComponent<UIPlayerController>();
            foreach (var name in new[] { "Attack", "Dash", "Skill1", "Skill2", "Skill3", "ButtonWatchBuffDamage", "ButtonWatchBuffArmor" })
                Button(controls.transform, controls, name);
            foreach (var name in new[] { "Dash", "Skill1", "Skill2", "Skill3" })
            {
                Ui("mash" + name, controls.transform, true, typeof(Image));
                Label("txtCD" + name, controls.transform, "", false);
            }
            Ui("healthBar", controls.transform, true, typeof(Image));
            Ui("expBar", controls.transform, true, typeof(Image));
            foreach (var name in new[] { "imgBuffDamage", "imgBuffArmor" }) Ui("BG", Ui(name, controls.transform, false).transform, true, typeof(Image));

            var joystick = Ui("Joystick", game, true, typeof(Image), typeof(UIPlayerMovement));
            ((RectTransform)joystick.transform).sizeDelta = new Vector2(200, 200);
            Ui("Knob", joystick.transform, true, typeof(Image));
        }

        /// <summary>The wave marker: one layout per wave count from 2 to 6, a point per wave along 0..300.</summary>
        static void Progress(Transform game)
        {
            var root = Ui("UIProgressWave", game, true, typeof(UIProgressWave));
            Set(root.GetComponent<UIProgressWave>(), "speed", 100f);
            var layouts = Ui("listUIProgess", root.transform).transform;
            for (int total = 2; total <= 6; total++)
            {
                var layout = Ui("Waves" + total, layouts, false).transform;
                for (int i = 0; i < total; i++) Ui("Wave" + i, layout).transform.localPosition = new Vector3(300f * i / (total - 1), 0, 0);
            }
            Ui("progressWave", root.transform, true, typeof(Image));
        }

        // ---------- enemy prefabs ----------
        static void Enemies()
        {
            var prefabs = new System.Collections.Generic.Dictionary<string, GameObject>();
            GameObject Get(string name) => prefabs.TryGetValue(name, out var p) ? p : prefabs[name] = Enemy(name, Get);
            foreach (var name in enemies) Get(name);
            Boss("BossBuffalo", Get);
            Boss("BossHecarim", Get);
        }

        static GameObject Body(string name, string controller, params Type[] scripts)
        {
            var go = Obj(name, null, scripts);
            foreach (var type in new[] { typeof(Entity), typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource) })
                if (Of(go, type) == null) go.AddComponent(type);
            go.tag = "Enemy";
            go.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            go.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            Animated(go, controller);
            return go;
        }

        static GameObject Trigger(string name, Transform parent, Type script, bool active = false)
        {
            var go = Obj(name, parent, script == null ? new[] { typeof(BoxCollider) } : new[] { typeof(BoxCollider), script });
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            go.GetComponent<BoxCollider>().size = new Vector3(3, 2, 1);
            go.SetActive(active);
            return go;
        }

        static Component Of(GameObject go, Type type) => Array.Find(go.GetComponents<Component>(), type.IsInstanceOfType);

        static Type Script(string name) => typeof(Entity).Assembly.GetType(name);

        static GameObject Projectile(string name, Type script, object data, string tag = "Untagged")
        {
            var go = Trigger(name, null, script, true);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<AudioSource>();
            go.tag = tag;
            Set(Of(go, script), "data", data);
            WireAll(go);
            return Engine.Prefab(go);
        }

        static GameObject Enemy(string name, Func<string, GameObject> get)
        {
            var asset = Asset(typeof(EnemySkeleton), name);
            bool maokai = name == "MaokaiC";
            var go = Body(name, name.StartsWith("Enemy") && name[5] <= '3' ? "Skeleton" : name,
                Script(name + "Controller"), Script(name + "Manager"));
            Set(Of(go, Script(name + "Controller")), "data", asset);
            if (maokai) Obj("explosion", go.transform, typeof(ParticleSystem));
            var hit = Script(name + (maokai ? "Explosive" : "Attack"));
            Trigger(maokai ? "Explosive" : "Attack", go.transform, hit != null && hit.IsSubclassOf(typeof(PoolObject)) ? null : hit);
            foreach (var pos in new[] { "attackPos", "skillPos", "arrowPos", "silkPos", "bornPos", "throwPos" })
                Obj(pos, go.transform).transform.localPosition = new Vector3(1, 1, 0);
            var controller = Of(go, Script(name + "Controller"));
            if (name == "Enemy5Skeleton")
            {
                Set(controller, "magicAttack", Projectile("MagicAttack", typeof(Enemy5SkeletonAttack), asset));
                Set(controller, "fireSkill", Projectile("FireSkill", typeof(Enemy5SkeletonSkill), asset));
            }
            if (name == "Enemy6Skeleton") Set(controller, "arrowPrefab", Projectile("Arrow", typeof(Enemy6SkeletonAttack), asset));
            if (name == "SpiderM")
            {
                Set(controller, "silkPrefab", Projectile("Silk", typeof(SpiderMSilk), asset));
                Set(controller, "spiderChild", get("SpiderC"));
            }
            if (name == "MaokaiM") Set(controller, "maokaiChild", get("MaokaiC"));
            WireAll(go);
            return Engine.Prefab(go, "Enemy/" + name);
        }

        static void Boss(string name, Func<string, GameObject> get)
        {
            var go = Body(name, name, Script(name + "Controller"), Script(name + "Manager"));
            var controller = Of(go, Script(name + "Controller"));
            var asset = Asset(Script(name), name);
            Set(controller, "data", asset);
            Obj("Hit", Obj("Slash", go.transform).transform);
            Set(controller, "slashEffect", go.transform.Find("Slash"));
            if (name == "BossBuffalo")
            {
                Set(controller, "shakeTimeStart", 1f);
                Set(controller, "stonePrefab", Projectile("Stone", typeof(BossBuffaloStone), asset, "BossStone"));
                Obj("stoneUpPos", go.transform).transform.localPosition = new Vector3(0, 3, 0);
                Obj("stoneThrowPos", go.transform).transform.localPosition = new Vector3(1, 2, 0);
                Trigger("Dash", go.transform, typeof(BossBuffaloDash));
                Set(Trigger("Skill", go.transform, typeof(BossBuffaloSkill)).GetComponent<BossBuffaloSkill>(), "parent", go.transform);
            }
            else
            {
                Set(controller, "hecarimChild", get("Enemy2Skeleton"));
                Trigger("Attack", go.transform, typeof(BossHecarimAttack));
            }
            WireAll(go);
            Engine.Prefab(go, "Enemy/" + name);
        }
    }
}
