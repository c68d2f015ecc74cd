/*
 * Holds the game's global state and shared helpers on one persistent MonoBehaviour singleton.
 * Creating the component, lazily through Instance, runs Awake. Awake sets the language, random
 * seed, product IDs and platform flags, then calls initialize, which measures the screen, loads
 * localization, zeroes progress and starts other singletons. Coins, progress and per-hero upgrade
 * levels live in static properties: read_information fills them from an encrypted XML save under
 * the persistent data path, and save_information writes them back. read_option and save_option
 * keep the sound, music and battery settings in PlayerPrefs, and the remaining methods are math,
 * audio, UI, image-cache and screen-ratio utilities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using SmoothMoves;


namespace GameDefine
{
    /// <summary>
    /// Platform the build reports; NONE is the value until Awake sets ANDROID.
    /// </summary>
    public enum ETYPE_OS
    {
        NONE,
        WINDOWS,
        IOS,
        ANDROID
    };

    public class Define : MonoBehaviour
    {
        public const string AppVersion = "1.06";
        /// <summary>
        /// save_information stamps this into every save record as Version.
        /// </summary>
        public const int BUILD_VERSION = 106;
        public const int MAX_MOBS = 39;
        /// <summary>
        /// read_information clamps a loaded stage number at or above this to 99.
        /// </summary>
        public const int MAX_WAVE = 100;

        public const string _HostURL = "http://www.elmeren.example";
        public const string _AppName = "MonkeyKing";

        private static Define m_instance = null;

        /// <summary>
        /// Creates a GameObject holding a new Define when none is cached. AddComponent runs Awake
        /// at once, so the first access also runs initialize.
        /// </summary>
        public static Define Instance
        {
            get
            {
                if (null == m_instance)
                {
                    GameObject go = new GameObject("Define");
                    m_instance = go.AddComponent<Define>();
                }
                return m_instance;
            }
        }

		public static ETYPE_OS _OSType = ETYPE_OS.NONE;

        public static bool _isEnableVideo = false;
        public static bool _isEnableBanner = false;

        public static int app_idnr = 0;

        public static string app_bundle_idnr = "com.elmeren.monkey";

        /// <summary>
        /// Saved and loaded as review; reset_information leaves it unchanged.
        /// </summary>
        public static int _isreview = 0;

        public static int _version = 0;

        public static int _featherno = 0;

        public static int _goldboxptr = 0;

        /// <summary>
        /// Clears the label runtime flag that Awake set.
        /// </summary>
        private void OnApplicationQuit()
        {
            UILabel._isRuntime = false;
        }

        private void Awake()
        {
            SystemLanguage lang = Application.systemLanguage;
            UILabel._isRuntime = true;
            UILabel.SetCurrentLabelLanguage(lang);

            // Keeps this object alive across scene loads.
            DontDestroyOnLoad(this);
            // Ticks is a 64-bit count and the cast keeps only its low 32 bits, which still gives a
            // seed that differs between launches.
            UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
            // _arrInAppProducts is static, so each Awake appends these five IDs to whatever the
            // list already holds.
            _arrInAppProducts.Add("com.elmeren.monkey.gold00");
            _arrInAppProducts.Add("com.elmeren.monkey.gold01");
            _arrInAppProducts.Add("com.elmeren.monkey.gold02");
            _arrInAppProducts.Add("com.elmeren.monkey.gold03");
            _arrInAppProducts.Add("com.elmeren.monkey.gold04");

			// These flags are set unconditionally, so every build reports Android with video and
			// banners enabled.
			_OSType = ETYPE_OS.ANDROID;
			_isEnableVideo = true;
			_isEnableBanner = true;

            initialize();
        }

        public static bool _appstarted = false;
        /// <summary>
        /// These defaults stand until initialize replaces them with the real screen size. The
        /// static initializers compute the halves from the defaults as 480 and 320.
        /// </summary>
        public static int screenwidth  = 960;
        public static int screenheight = 640;
        public static float rbd = 0.5f;
        public static int screenhalfx = screenwidth / 2;
        public static int screenhalfy = screenheight / 2;

        public static int target_screen_width = 960;
        public static int target_screen_height = 640;
        public void initialize()
        {
            _appstarted = true;
            screenwidth = Screen.width;
            screenheight = Screen.height;

            screenhalfx = screenwidth / 2;
            screenhalfy = screenheight / 2;

            // Korean, Japanese and Chinese system languages each pick their own resource, and
            // every other language falls back to English. The name is a path under
            // Resources/Language.
            string language_files = "English";

            SystemLanguage lang = Application.systemLanguage;
            if (lang == SystemLanguage.Korean)
            {
                language_files = "Korean";
            }
            if (lang == SystemLanguage.Japanese)
            {
                language_files = "Japan";
            }
            if (lang == SystemLanguage.Chinese)
            {
                language_files = "China";
            }
            Localization.Load(Resources.Load("Language/" + language_files) as TextAsset);
            // Zeroes all progress without writing the save. initialize does not load saved
            // progress; read_information does that.
            reset_information(false);
            CMobCollider.Instance.initialize();
            CGoldBoxEvent.Instance.initialize();
            UIGameMainTimer.Instance.Initialize();


            GPlayer.ReadInformation();
            GGuarder.ReadInformation();
            GJupalgae.ReadInformation();
            GSaojung.ReadInformation();
        }

        /// <summary>
        /// localPosition returns a copy, so the vector is edited and then assigned back.
        /// </summary>
        public void setPosition(Transform source, float x, float y, float z)
        {
            Vector3 v3Pos = source.localPosition;
            v3Pos.x = x;
            v3Pos.y = y;
            v3Pos.z = z;
            source.localPosition = v3Pos;
        }
        /// <summary>
        /// Leaves z as it was.
        /// </summary>
        public void setPosition(Transform source, float x, float y)
        {
            Vector3 v3Pos = source.localPosition;
            v3Pos.x = x;
            v3Pos.y = y;
            source.localPosition = v3Pos;
        }
        public void setScale(Transform source, float x, float y, float z)
        {
            Vector3 v3Pos = source.localScale;
            v3Pos.x = x;
            v3Pos.y = y;
            v3Pos.z = z;
            source.localScale = v3Pos;
        }

        /// <summary>
        /// Adds the step and then clamps. For example, 0.9 plus 0.3 with max 1 returns 1, and a
        /// negative step can pull the value down only as far as min.
        /// </summary>
        public float increase_clamp(float fvalue, float min, float max, float increasevalue)
        {
            fvalue += increasevalue;
            if (fvalue < min)
            { fvalue = min; }
            if (fvalue > max)
            { fvalue = max; }
            return fvalue;
        }
        /// <summary>
        /// Stores each setting as 1 or 0; read_option treats only 1 as true.
        /// </summary>
        public void save_option()
        {
            PlayerPrefs.SetInt("enablesound", (Define._enablesound == true) ? 1 : 0);
            PlayerPrefs.SetInt("enablemusic", (Define._enablemusic == true) ? 1 : 0);
            PlayerPrefs.SetInt("enablebattery", (Define._enablebattery == true) ? 1 : 0);
        }

        public void save_information()
        {
            // Twenty-one comma-separated levels in a fixed order. read_information parses them
            // back by position, so the order here and the indices there must change together.
            string upgrade = string.Empty;
            upgrade += _Hero0GradeLv + ",";
            upgrade += _Hero0TornadoLv + ",";
            upgrade += _Hero0MagicStickLv + ",";
            upgrade += _Hero0BunsinLv + ",";
            upgrade += _Hero0MoveSpeedLv + ",";
            upgrade += _Hero0CoolTimeLv + ",";

            upgrade += _Hero1GradeLv + ",";
            upgrade += _Hero1HolyGraceLv + ",";
            upgrade += _Hero1HoryForceLv + ",";
            upgrade += _Hero1PotenPowerLv + ",";
            upgrade += _Hero1ReviveLv + ",";

            upgrade += _Hero2GradeLv + ",";
            upgrade += _Hero2GigaSmashLv + ",";
            upgrade += _Hero2TeraBreakLv + ",";
            upgrade += _Hero2MoveSpeedLv + ",";
            upgrade += _Hero2SkillInvokeLv + ",";

            upgrade += _Hero3GradeLv + ",";
            upgrade += _Hero3WaterBombLv + ",";
            upgrade += _Hero3WaterExplosionLv + ",";
            upgrade += _Hero3MoveSpeedLv + ",";
            upgrade += _Hero3SkillInvokeLv;

            _version = BUILD_VERSION;

            string filename = Define.dataPath + "/lang_monkey.dat";
            // Nothing is written unless the save file already exists. read_information creates it
            // from the bundled template first.
            if (File.Exists(filename))
            {
                XmlDocument xmlDoc = new XmlDocument();

                StreamReader reader = new StreamReader(filename);
                string contents = reader.ReadToEnd();
                reader.Close();

                // The file holds encrypted text, which is decrypted to XML before parsing.
                string output = PushEncryptor.Decrypt(contents);

                MemoryStream mstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(output));

                xmlDoc.Load(mstream);
                XmlElement rootNode = xmlDoc.DocumentElement;
                // RemoveAll drops every child and attribute of the root but keeps the root element
                // itself. Its name must stay catalog, because read_information queries it by that
                // name.
                rootNode.RemoveAll();

                // A device without a stored GAMEID writes Reminder, and read_information accepts
                // Reminder records on any device.
                string gameId = PlayerPrefs.GetString("GAMEID", "Reminder");
                // Ten identical note records are written; read_information reads only the sixth.
                for (int i = 0; i < 10; i++)
                {
                    XmlElement node = xmlDoc.CreateElement("note");

                    WriteInt32Xml(xmlDoc, "Version", Define._version, node);
                    WriteStringXml(xmlDoc, "GAMEID", gameId, node);
                    WriteInt32Xml(xmlDoc, "review", Define._isreview, node);
                    WriteInt32Xml(xmlDoc, "ispurchase", Define._ispurchase, node);

                    WriteInt32Xml(xmlDoc, "coin", Define._coin, node);
                    WriteInt32Xml(xmlDoc, "progress0", Define._stageno, node);
                    WriteInt32Xml(xmlDoc, "topkillno", Define._topkillno, node);
                    WriteInt32Xml(xmlDoc, "hellgate", Define._hellgate, node);
                    WriteInt32Xml(xmlDoc, "goldboxno", Define._openedDifficult, node);
                    WriteInt32Xml(xmlDoc, "featherno", Define._featherno, node);
                    WriteInt32Xml(xmlDoc, "goldboxptr", Define._goldboxptr, node);

                    WriteStringXml(xmlDoc, "upgrade", upgrade, node);
                    rootNode.AppendChild(node);
                }

                // The whole document is encrypted again and replaces the file contents.
                string input = PushEncryptor.Encrypt(xmlDoc.OuterXml);
                mstream.Close();

                StreamWriter sw = new StreamWriter(Define.dataPath + "/lang_monkey.dat");
                sw.Write(input);
                sw.Close();
            }
        }

        /// <summary>
        /// Returns empty text when the child element is missing.
        /// </summary>
        string ReadStringXml(XmlNode node, string key)
        {
            XmlNode n = node.SelectSingleNode(key);
            if (n != null) { return System.Convert.ToString(n.InnerText); }
            return string.Empty;
        }
        /// <summary>
        /// A missing child gives 0, and text that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        int ReadInt32Xml(XmlNode node, string key)
        {
            XmlNode n = node.SelectSingleNode(key);
            if (n != null) { return System.Convert.ToInt32(n.InnerText); }
            return 0;
        }
        void WriteInt32Xml(XmlDocument xmlDoc, string key, int value, XmlElement node)
        {
            XmlElement element = xmlDoc.CreateElement(key);
            element.InnerText = value.ToString();
            node.AppendChild(element);
        }
        void WriteStringXml(XmlDocument xmlDoc, string key, string value, XmlElement node)
        {
            XmlElement element = xmlDoc.CreateElement(key);
            element.InnerText = value;
            node.AppendChild(element);
        }

        /// <summary>
        /// Each setting defaults to 1 when absent. So battery saving reads as on the first time,
        /// even though _enablebattery starts false.
        /// </summary>
        public void read_option()
        {

            int enablesound = PlayerPrefs.GetInt("enablesound", 1);
            Define._enablesound = (enablesound == 1) ? true : false;

            int enablemusic = PlayerPrefs.GetInt("enablemusic", 1);
            Define._enablemusic = (enablemusic == 1) ? true : false;

            int enablebattery = PlayerPrefs.GetInt("enablebattery", 1);
            Define._enablebattery = (enablebattery == 1) ? true : false;

            setTargetFrameRate();
        }

        /// <summary>
        /// Battery saving caps the frame rate at 30; otherwise the cap is 50.
        /// </summary>
        public void setTargetFrameRate()
        {
            Application.targetFrameRate = Define._enablebattery ? 30 : 50;
        }

        /// <summary>
        /// Each saved counter and level is kept in an AntiHackInt and exposed as a plain int
        /// property, so callers read and write ordinary ints.
        /// </summary>
        private static AntiHackInt m_coin = new AntiHackInt(0);
        public static int _coin { set { m_coin.Int = value; } get { return m_coin.Int; } }
        private static AntiHackInt m_stageno = new AntiHackInt(0);
        public static int _stageno { set { m_stageno.Int = value; } get { return m_stageno.Int; } }
        private static AntiHackInt m_openedDifficult = new AntiHackInt(0);
        public static int _openedDifficult { set { m_openedDifficult.Int = value; } get { return m_openedDifficult.Int; } }
        private static AntiHackInt m_topkillno = new AntiHackInt(0);
        public static int _topkillno { set { m_topkillno.Int = value; } get { return m_topkillno.Int; } }
        private static AntiHackInt m_hellgate = new AntiHackInt(0);
        public static int _hellgate { set { m_hellgate.Int = value; } get { return m_hellgate.Int; } }
        private static AntiHackInt m_hell_killno = new AntiHackInt(0);
        public static int _hell_killno { set { m_hell_killno.Int = value; } get { return m_hell_killno.Int; } }

        private static AntiHackInt m_Hero0GradeLv = new AntiHackInt(0);
        public static int _Hero0GradeLv { set { m_Hero0GradeLv.Int = value; } get { return m_Hero0GradeLv.Int; } }

        private static AntiHackInt m_Hero0TornadoLv = new AntiHackInt(0);
        public static int _Hero0TornadoLv { set { m_Hero0TornadoLv.Int = value; } get { return m_Hero0TornadoLv.Int; } }

        private static AntiHackInt m_Hero0MagicStickLv = new AntiHackInt(0);
        public static int _Hero0MagicStickLv { set { m_Hero0MagicStickLv.Int = value; } get { return m_Hero0MagicStickLv.Int; } }

        private static AntiHackInt m_Hero0BunsinLv = new AntiHackInt(0);
        public static int _Hero0BunsinLv { set { m_Hero0BunsinLv.Int = value; } get { return m_Hero0BunsinLv.Int; } }

        private static AntiHackInt m_Hero0MoveSpeedLv = new AntiHackInt(0);
        public static int _Hero0MoveSpeedLv { set { m_Hero0MoveSpeedLv.Int = value; } get { return m_Hero0MoveSpeedLv.Int; } }

        private static AntiHackInt m_Hero0CoolTimeLv = new AntiHackInt(0);
        public static int _Hero0CoolTimeLv { set { m_Hero0CoolTimeLv.Int = value; } get { return m_Hero0CoolTimeLv.Int; } }

        private static AntiHackInt m_Hero1GradeLv = new AntiHackInt(0);
        public static int _Hero1GradeLv { set { m_Hero1GradeLv.Int = value; } get { return m_Hero1GradeLv.Int; } }

        private static AntiHackInt m_Hero1HolyGraceLv = new AntiHackInt(0);
        public static int _Hero1HolyGraceLv { set { m_Hero1HolyGraceLv.Int = value; } get { return m_Hero1HolyGraceLv.Int; } }

        private static AntiHackInt m_Hero1HoryForceLv = new AntiHackInt(0);
        public static int _Hero1HoryForceLv { set { m_Hero1HoryForceLv.Int = value; } get { return m_Hero1HoryForceLv.Int; } }

        private static AntiHackInt m_Hero1PotenPowerLv = new AntiHackInt(0);
        public static int _Hero1PotenPowerLv { set { m_Hero1PotenPowerLv.Int = value; } get { return m_Hero1PotenPowerLv.Int; } }

        private static AntiHackInt m_Hero1ReviveLv = new AntiHackInt(0);
        public static int _Hero1ReviveLv { set { m_Hero1ReviveLv.Int = value; } get { return m_Hero1ReviveLv.Int; } }

        private static AntiHackInt m_Hero2GradeLv = new AntiHackInt(0);
        public static int _Hero2GradeLv { set { m_Hero2GradeLv.Int = value; } get { return m_Hero2GradeLv.Int; } }

        private static AntiHackInt m_Hero2GigaSmashLv = new AntiHackInt(0);
        public static int _Hero2GigaSmashLv { set { m_Hero2GigaSmashLv.Int = value; } get { return m_Hero2GigaSmashLv.Int; } }

        private static AntiHackInt m_Hero2TeraBreakLv = new AntiHackInt(0);
        public static int _Hero2TeraBreakLv { set { m_Hero2TeraBreakLv.Int = value; } get { return m_Hero2TeraBreakLv.Int; } }

        private static AntiHackInt m_Hero2MoveSpeedLv = new AntiHackInt(0);
        public static int _Hero2MoveSpeedLv { set { m_Hero2MoveSpeedLv.Int = value; } get { return m_Hero2MoveSpeedLv.Int; } }

        private static AntiHackInt m_Hero2SkillInvokeLv = new AntiHackInt(0);
        public static int _Hero2SkillInvokeLv { set { m_Hero2SkillInvokeLv.Int = value; } get { return m_Hero2SkillInvokeLv.Int; } }

        private static AntiHackInt m_Hero3GradeLv = new AntiHackInt(0);
        public static int _Hero3GradeLv { set { m_Hero3GradeLv.Int = value; } get { return m_Hero3GradeLv.Int; } }

        private static AntiHackInt m_Hero3WaterBombLv = new AntiHackInt(0);
        public static int _Hero3WaterBombLv { set { m_Hero3WaterBombLv.Int = value; } get { return m_Hero3WaterBombLv.Int; } }

        private static AntiHackInt m_Hero3WaterExplosionLv = new AntiHackInt(0);
        public static int _Hero3WaterExplosionLv { set { m_Hero3WaterExplosionLv.Int = value; } get { return m_Hero3WaterExplosionLv.Int; } }

        private static AntiHackInt m_Hero3MoveSpeedLv = new AntiHackInt(0);
        public static int _Hero3MoveSpeedLv { set { m_Hero3MoveSpeedLv.Int = value; } get { return m_Hero3MoveSpeedLv.Int; } }

        private static AntiHackInt m_Hero3SkillInvokeLv = new AntiHackInt(0);
        public static int _Hero3SkillInvokeLv { set { m_Hero3SkillInvokeLv.Int = value; } get { return m_Hero3SkillInvokeLv.Int; } }


        /// <summary>
        /// Defaults used until read_option runs.
        /// </summary>
        public static bool _enablesound = true;
        public static bool _enablemusic = true;
        public static bool _enablebattery = false;
        public static SystemLanguage _TestLanguage = SystemLanguage.English;
        /// <summary>
        /// Awake fills this list with the purchasable product IDs.
        /// </summary>
        public static List<string> _arrInAppProducts = new List<string>();
        public static int _ispurchase = 0;


        /// <summary>
        /// Directory for the save file, cached images and screenshots.
        /// </summary>
        public static string dataPath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }

        public void read_information()
        {
            char[] token = { ',' };

            // On the first run the bundled template is copied out. save_information then
            // overwrites its records with the current state, which initialize has zeroed unless
            // something set it since.
            if (!File.Exists(dataPath + "/lang_monkey.dat"))
            {
                TextAsset asset = Resources.Load("data/lang_monkey") as TextAsset;
                StreamWriter sw = new StreamWriter(dataPath + "/lang_monkey.dat");
                sw.Write(asset.text);
                sw.Close();
                save_information();
            }

            StreamReader reader = new StreamReader(dataPath + "/lang_monkey.dat");
            string contents = reader.ReadToEnd();
            reader.Close();
            // An empty file skips both the loading and the level defaults below.
            if (contents != null && contents.Length > 0)
            {
                string output = PushEncryptor.Decrypt(contents);

                MemoryStream mstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(output));

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(mstream);
                // Records are expected as note children of a root named catalog.
                XmlNodeList nodes = xmlDoc.SelectNodes("catalog/note");

                int i = 0;
                foreach (System.Xml.XmlNode node in nodes)
                {
                    // The post-increment compares before counting, so only the sixth note (index
                    // 5) is read. With fewer than six notes nothing is loaded and the current
                    // values stay.
                    if (i++ == 5)
                    {
                        _version = ReadInt32Xml(node, "Version");
                        string gameId = ReadStringXml(node, "GAMEID");

                        // A record stamped Reminder loads on any device; any other ID must match
                        // this device's stored GAMEID. On a mismatch loading stops here, with only
                        // _version updated.
                        if (gameId != "Reminder" && gameId != PlayerPrefs.GetString("GAMEID"))
                        {
                            break;
                        }
                        _isreview = ReadInt32Xml(node, "review");
                        _ispurchase = ReadInt32Xml(node, "ispurchase");

                        _coin = ReadInt32Xml(node, "coin");
                        _stageno = ReadInt32Xml(node, "progress0");
                        _topkillno = ReadInt32Xml(node, "topkillno");
                        _hellgate = ReadInt32Xml(node, "hellgate");
                        _openedDifficult = ReadInt32Xml(node, "goldboxno");
                        _featherno = ReadInt32Xml(node, "featherno");
                        _goldboxptr = ReadInt32Xml(node, "goldboxptr");
                        // For example, a saved 100 or 150 becomes 99.
                        if (_stageno >= MAX_WAVE)
                        {
                            _stageno = 99;
                        }

                        string upgrade = ReadStringXml(node, "upgrade");
                        // Strings of zero or one character are skipped. Otherwise at least 21
                        // entries are needed, since fewer make the indexing throw, and any entry
                        // that is not an integer makes int.Parse throw.
                        if (upgrade.Length > 1)
                        {
                            string[] arrValue = upgrade.Split(token);
                            _Hero0GradeLv = int.Parse(arrValue[0]);
                            _Hero0TornadoLv = int.Parse(arrValue[1]);
                            _Hero0MagicStickLv = int.Parse(arrValue[2]);
                            _Hero0BunsinLv = int.Parse(arrValue[3]);
                            _Hero0MoveSpeedLv = int.Parse(arrValue[4]);
                            _Hero0CoolTimeLv = int.Parse(arrValue[5]);

                            _Hero1GradeLv = int.Parse(arrValue[6]);
                            _Hero1HolyGraceLv = int.Parse(arrValue[7]);
                            _Hero1HoryForceLv = int.Parse(arrValue[8]);
                            _Hero1PotenPowerLv = int.Parse(arrValue[9]);
                            _Hero1ReviveLv = int.Parse(arrValue[10]);

                            _Hero2GradeLv = int.Parse(arrValue[11]);
                            _Hero2GigaSmashLv = int.Parse(arrValue[12]);
                            _Hero2TeraBreakLv = int.Parse(arrValue[13]);
                            _Hero2MoveSpeedLv = int.Parse(arrValue[14]);
                            _Hero2SkillInvokeLv = int.Parse(arrValue[15]);

                            _Hero3GradeLv = int.Parse(arrValue[16]);
                            _Hero3WaterBombLv = int.Parse(arrValue[17]);
                            _Hero3WaterExplosionLv = int.Parse(arrValue[18]);
                            _Hero3MoveSpeedLv = int.Parse(arrValue[19]);
                            _Hero3SkillInvokeLv = int.Parse(arrValue[20]);
                        }
                        break;
                    }
                }
                mstream.Close();

                // Grades and some skills are raised to level 1 when they load as 0; the other
                // skills may stay at 0. This step also runs when the GAMEID check stopped the
                // load.
                if (_Hero0GradeLv == 0) { _Hero0GradeLv = 1; }
                if (_Hero0TornadoLv == 0) { _Hero0TornadoLv = 1; }
                if (_Hero0MoveSpeedLv == 0) { _Hero0MoveSpeedLv = 1; }

                if (_Hero1GradeLv == 0) { _Hero1GradeLv = 1; }
                if (_Hero1ReviveLv == 0) { _Hero1ReviveLv = 1; }

                if (_Hero2GradeLv == 0) { _Hero2GradeLv = 1; }
                if (_Hero2GigaSmashLv == 0) { _Hero2GigaSmashLv = 1; }
                if (_Hero2MoveSpeedLv == 0) { _Hero2MoveSpeedLv = 1; }
                if (_Hero2SkillInvokeLv == 0) { _Hero2SkillInvokeLv = 1; }

                if (_Hero3GradeLv == 0) { _Hero3GradeLv = 1; }
                if (_Hero3WaterBombLv == 0) { _Hero3WaterBombLv = 1; }
                if (_Hero3MoveSpeedLv == 0) { _Hero3MoveSpeedLv = 1; }
                if (_Hero3SkillInvokeLv == 0) { _Hero3SkillInvokeLv = 1; }
            }
        }

        /// <summary>
        /// Zeroes coins, progress and every hero level but leaves _isreview, _ispurchase and
        /// _version. With is_save it writes the zeroed state, which still needs the save file to
        /// exist.
        /// </summary>
        public void reset_information(bool is_save = true)
        {
            _coin = 0;

            _stageno = 0;
            _topkillno = 0;
            _hellgate = 0;
            _openedDifficult = 0;
            _featherno = 0;
            _goldboxptr = 0;

            _Hero0GradeLv = 0;
            _Hero0TornadoLv = 0;
            _Hero0MagicStickLv = 0;
            _Hero0BunsinLv = 0;
            _Hero0MoveSpeedLv = 0;
            _Hero0CoolTimeLv = 0;

            _Hero1GradeLv = 0;
            _Hero1HolyGraceLv = 0;
            _Hero1HoryForceLv = 0;
            _Hero1PotenPowerLv = 0;
            _Hero1ReviveLv = 0;

            _Hero2GradeLv = 0;
            _Hero2GigaSmashLv = 0;
            _Hero2TeraBreakLv = 0;
            _Hero2MoveSpeedLv = 0;
            _Hero2SkillInvokeLv = 0;

            _Hero3GradeLv = 0;
            _Hero3WaterBombLv = 0;
            _Hero3WaterExplosionLv = 0;
            _Hero3MoveSpeedLv = 0;
            _Hero3SkillInvokeLv = 0;

            if (is_save == true)
            {
                save_information();
            }
        }

        /// <summary>
        /// Atan2 of the cross and dot products gives a signed angle in radians, in the range -π to
        /// π. The cross term is bx*ay - by*ax, so a=(1,0) and b=(0,1) give Atan2(-1, 0) = -π/2.
        /// </summary>
        public float get_angle(float ax, float ay, float bx, float by)
        {
            return Mathf.Atan2(bx * ay - by * ax, bx * ax + by * ay);
        }
        private Rect m_rect0 = new Rect();
        private Rect m_coods = new Rect();
        /// <summary>
        /// u and v describe a pixel rectangle measured from the texture's top-left corner. GUI
        /// texture coordinates are normalized and start at the bottom-left, so v is flipped.
        /// Example: a 256x256 texture with u=0, v=0 and uw=vw=64 gives coords (0, 0.75, 0.25,
        /// 0.25).
        /// </summary>
        public void DrawTextureWithTexCoords(Texture tex, float x, float y, float w, float h,
                                             float u, float v, float uw, float vw)
        {
            float img_width = tex.width;
            float img_height = tex.height;

            m_rect0.Set(x, y, w, h);
            m_coods.Set(u / img_width,
                            (tex.height - (v + vw)) / img_height,
                            uw / img_width,
                            vw / img_height
                            );

            GUI.DrawTextureWithTexCoords(m_rect0, tex, m_coods, true);
        }

        /// <summary>
        /// Volume is reset to full even when sound is off; with sound disabled the clip is skipped.
        /// </summary>
        public void PlayWave(AudioSource source, AudioClip clip)
        {
            if (source != null)
            {
                source.volume = 1.0f;
                if (_enablesound == true)
                {
                    source.PlayOneShot(clip);
                }
            }
        }
        /// <summary>
        /// A null path, or a path that loads no clip, keeps the source's current clip. With music
        /// disabled the source is paused rather than stopped, so a later Play resumes where it left
        /// off. source must not be null.
        /// </summary>
        public void PlayBGM(AudioSource source, string strClip)
        {
            if (strClip != null)
            {
                AudioClip clip = Resources.Load(strClip) as AudioClip;
                if (clip != null)
                {
                    source.clip = clip;
                }
            }
            if (_enablemusic == true)
            {
                source.Play();
            }
            else
            {
                source.Pause();
            }
        }

        /// <summary>
        /// Drops the iPhone OS prefix and parses only the first character, so iPhone OS 8.1 gives
        /// 8. TryParse writes 0 to version when it fails, so the -1 start value is not what comes
        /// back.
        /// </summary>
        public static float iOSVersion
        {
            get
            {
                var version = -1f;
                var v = SystemInfo.operatingSystem.Replace("iPhone OS ", "");
                float.TryParse(v.Substring(0, 1), out version);
                return version;
            }
        }

        public void ConnectReviewPage_IOS(int app_idnr)
        {
        }

        /// <summary>
        /// Opens the Google Play details page for the given bundle ID through the platform's URL
        /// handler.
        /// </summary>
        public void ConnectReviewPage_Android(string bundle)
        {
            string urlstring = "https://play.google.com/store/apps/details?id=" + bundle + "&reviewId=0";
            Application.OpenURL(urlstring);
        }

        public void ConnectIOSAppLink(int app_idnr)
        {
        }


        /// <summary>
        /// TrimStart treats token as a set of characters, not as a prefix, so both (btn12, btn) and
        /// (nb12, btn) give 12. The remaining text must be an integer, or int.Parse throws.
        /// </summary>
        public int GetIndexFromString(string str, string token)
        {
            string strValue = str.TrimStart(token.ToCharArray());
            return int.Parse(strValue);
        }

        /// <summary>
        /// GetFlag is true when any bit of c is set in flag; setFlag returns flag with the bits of
        /// c ORed in.
        /// </summary>
        public static bool GetFlag(uint flag, uint c) { return ((flag & c) != 0); }
        public static uint setFlag(uint flag, uint c)
        {
            if ((flag & c) == 0)
            {
                flag |= c;
            }
            return flag;
        }

        /// <summary>
        /// Quadratic Bezier with p2 as the control point: (1-t)^2 p1 + 2(1-t)t p2 + t^2 p3. For
        /// example, t=0.5 gives 0.25 p1 + 0.5 p2 + 0.25 p3, while t=0 and t=1 return p1 and p3.
        /// </summary>
        public void GetBezierCurv3D(ref Vector3 outv, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float ax, bx;
            float t2 = t * t;
            ax = 1.0f - t;
            bx = ax * ax;
            outv.x = p1.x * bx + (2 * p2.x) * ax * t + p3.x * t2;
            outv.y = p1.y * bx + (2 * p2.y) * ax * t + p3.y * t2;
            outv.z = p1.z * bx + (2 * p2.z) * ax * t + p3.z * t2;
        }
        /// <summary>
        /// Reused for every 2D result; Vector2 is a struct, so callers receive a copy.
        /// </summary>
        Vector2 outv2d = new Vector2(0.0f, 0.0f);
        public Vector2 GetBezierCurv2D(Vector2 p1, Vector2 p2, Vector2 p3, float t)
        {
            float ax, bx;
            float t2 = t * t;
            ax = 1.0f - t;
            bx = ax * ax;
            outv2d.x = p1.x * bx + (2 * p2.x) * ax * t + p3.x * t2;
            outv2d.y = p1.y * bx + (2 * p2.y) * ax * t + p3.y * t2;
            return outv2d;
        }
        public int get_price(int baseprice, int increase, int Lv, int maxLv)
        {
            if (Lv >= maxLv)
            {
                Lv = maxLv - 1;
            }

            int baseIncrease = increase;
            int price = baseprice;
            // Each level adds a step, and the step itself grows by the first step each time.
            // Example: baseprice 100, increase 10 and Lv 3 give 110 and then 130, returning 130.
            // Lv is first capped at maxLv-1, and an Lv of 1 or less returns baseprice.
            for (int i = 0; i < Lv - 1; i++)
            {
                price += increase;
                increase += baseIncrease;
            }
            return price;
        }

        public void init_purchase()
        {
            string K = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            GoogleIAB.init(K);
        }

        public void SubmitScreenRatio(Camera[] cameras)
        {
            // The target aspect is 640/960, about 0.667, and screens wider than that return
            // unchanged. A 1024x768 screen (0.75) gives a ratio of 1.125.
            float deviceRatio = (float)target_screen_height / (float)target_screen_width;
            float screenRatio = (float)Screen.height / (float)Screen.width;
            if (screenRatio < deviceRatio)
            {
                return;
            }
            float ratio = screenRatio / deviceRatio;
            foreach (Camera c in cameras)
            {
                if (c == null) continue;
                if (c.gameObject.layer == LayerMask.NameToLayer("GUI3DBack") || c.gameObject.layer == LayerMask.NameToLayer("GUI3DViewport"))
                {
                    // The multiply compounds, so calling this twice on the same cameras widens the
                    // view twice.
                    c.fieldOfView *= ratio;
                }
                else
                {
                    // Orthographic cameras get the ratio itself as their size, not a multiple of
                    // their current size.
                    c.orthographicSize = ratio;
                }
            }
        }

        /// <summary>
        /// += adds to any handlers already attached, so registering twice calls the delegate twice.
        /// </summary>
        public void AddClickEventListener(GameObject go, UIEventListener.VoidDelegate delegateFunction)
        {
            if (go != null)
            {
                UIEventListener.Get(go).onClick += delegateFunction;
            }
        }

        public void SaveImageToLocal(string imageURL, Texture2D tex)
        {
            if (imageURL == null || imageURL.Length < 4)
            {
                return;
            }

            // Files are keyed by the last URL segment, so two URLs ending in the same name share
            // one file. GetImageFromLocal looks up that same name.
            string fileName = Path.GetFileName(imageURL);

            string folder = Define.dataPath;
            string fullpath = folder + "/" + fileName;
            byte[] pngData = tex.EncodeToPNG();
            File.WriteAllBytes(fullpath, pngData);
            pngData = null;
        }

        /// <summary>
        /// Only http or https URLs are looked up. On a hit, tex is replaced with a new texture, and
        /// LoadImage swaps its 1x1 size for the image's. On a miss, tex is left unchanged and false
        /// is returned.
        /// </summary>
        public bool GetImageFromLocal(string imageURL, ref Texture2D tex)
        {
            if (imageURL != null && imageURL.Length >= 4)
            {
                if (imageURL.Contains("http://") == true || imageURL.Contains("https://") == true)
                {
                    string fileName = Path.GetFileName(imageURL);
                    string fullpath = Define.dataPath + "/" + fileName;
                    if (File.Exists(fullpath))
                    {
                        byte[] buffer = File.ReadAllBytes(fullpath);
                        if (buffer != null)
                        {
                            tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                            tex.LoadImage(buffer);
                            tex.Apply();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Events are dropped, not queued, when there is no network.
        /// </summary>
        public void SendGoogleAnalytics(GAEvent gaEvent)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GoogleAnalytics.Instance.Add(gaEvent);
                GoogleAnalytics.Instance.Dispatch();
            }
        }


        /// <summary>
        /// Maps value to its fraction of the min..max range, so (10, 20, 15) gives 0.5;
        /// GetRateValue maps it back, so (10, 20, 0.5) gives 15. Neither method clamps, and here
        /// equal min and max divide by zero.
        /// </summary>
        public float GetRatePer(float min, float max, float value)
        {
            float valueRange = max - min;
            float valueFrom = value - min;
            float per = valueFrom / valueRange;
            return per;
        }
        public float GetRateValue(float min, float max, float per)
        {
            float valueRange = max - min;
            float valueTo = valueRange * per;
            return valueTo + min;
        }


        public UIPanel CreateUIPanel(Transform parent, string filename, Vector3 pos, Vector3 scale)
        {
            // The prefab is parented before scale and position are set, so both are local to the
            // parent. The return is null when the prefab has no UIPanel.
            GameObject panel = GameObject.Instantiate(Resources.Load(filename)) as GameObject;
            panel.transform.parent = parent;
            panel.transform.localScale = scale;
            panel.transform.localPosition = pos;
            panel.SetActive(true);

            return panel.GetComponent<UIPanel>();
        }

        /// <summary>
        /// Disabled buttons are tinted gray and lose their click colliders. GetComponentInChildren
        /// includes the object itself, so bc1 and bc2 can be the same collider.
        /// </summary>
        public void SetButtonEnable(GameObject but, bool isEnable)
        {
            if (but == null)
            {
                return;
            }

            UISprite[] arrSprite = but.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in arrSprite)
            {
                spr.color = isEnable ? Color.white : Color.gray;
            }

            BoxCollider bc1 = but.GetComponentInChildren<BoxCollider>();
            if (bc1 != null) { bc1.enabled = isEnable; }
            BoxCollider bc2 = but.GetComponent<BoxCollider>();
            if (bc2 != null) { bc2.enabled = isEnable; }
        }

        /// <summary>
        /// Must be run with StartCoroutine. Waiting for the end of the frame lets ReadPixels copy a
        /// fully rendered frame. The callback gets null after screenshot.png is written to
        /// dataPath.
        /// </summary>
        public IEnumerator ScreenshotEncode(UIEventListener.VoidDelegate callBackFunc)
        {
            // wait for graphics to render
            yield return new WaitForEndOfFrame();

            // create a texture to pass to encoding
            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // put buffer into texture
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            // Yields one frame between the capture and the PNG encoding.
            yield return 0;

            // encode texture into PNG
            byte[] bytes = texture.EncodeToPNG();

            File.WriteAllBytes(Define.dataPath + "/screenshot.png", bytes);

            // Frees the texture once its PNG bytes are on disk.
            Object.DestroyObject(texture);

            if (callBackFunc != null)
            {
                callBackFunc(null);
            }
        }

        /// <summary>
        /// Removes every occurrence of each string in remove, then splits on any character in
        /// token. Example: token ",", source "[1,2]" and remove "[" and "]" give 1 and 2.
        /// </summary>
        public static string[] split_string(string token, string source, params string[] remove)
        {
            if (remove != null && remove.Length > 0)
            {
                foreach (string c in remove)
                {
                    source = source.Replace(c, string.Empty);
                    source = source.Replace(c, string.Empty);
                }
            }
            return source.Split(token.ToCharArray());
        }
    }
}
