/*
 * Brings the game up in stages, each a coroutine that ends by writing the next stage into
 * `sequence`. The stages run in this order: INIT_SETUP, INIT_SDK, INIT_INTRO, INIT_NET and
 * INIT_DATA; a failed network start moves to APP_END instead. GameInitStart waits for the splash,
 * then sets the language and loads the CSV tables. It also creates pooled buttons, numbers,
 * backgrounds, colliders, rocks and dialogs, and records each view's position in `gamePositions`.
 * GameInitSetUp shifts those views by the screen offset and rewrites the same cache, so it depends
 * on the earlier stage. Frequent `yield return null` calls spread the work across frames, and the
 * splash and intro objects are destroyed and their fields nulled once they finish.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;

public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig
{
    /// <summary>
    /// The first stage, which ends by setting `sequence` to INIT_SETUP. It polls and yields between
    /// steps, so it must run as a coroutine.
    /// </summary>
    private IEnumerator GameInitStart()
    {
        Debug.Log("GameInitStart");
        yield return null;

        // wait for initialize splash
        while (!manageSplash.finished)
        {
            yield return new WaitForEndOfFrame();
        }
        // The field is nulled right after Destroy so that no later step reaches the destroyed
        // splash through it.
        Destroy(manageSplash.gameObject);
        manageSplash = null;
        GameLoad();

        // initialize intro
        yield return null;
        // The intro is shown and can be skipped from here on, but its scroll only starts in
        // GameInitIntro. The loading below runs behind it.
        manageIntro.SetCanSkip(true);
        manageIntro.gameObject.SetActive(true);
        if (Define.USE_INTRO_BGM)
        {
            // The endless-mode music started here with no delay is stopped in GameInitIntro once
            // the intro scroll ends, when the same flag is set.
            manageSound.PlayGame(Consts.GameMode.ENDLESS, 0f);
        }

        // setup translate
        yield return null;
        // The localization CSV is loaded asynchronously and parsed, and the asset is then
        // unloaded. The flag is raised only after parsing is done.
        ResourceRequest localizationRequest = Resources.LoadAsync<TextAsset>("Localization");
        yield return localizationRequest;
        Localization.LoadCSV(localizationRequest.asset as TextAsset);
        Resources.UnloadAsset(localizationRequest.asset);
        Localization.localizationHasBeenSet = true;

        // A saved language always wins. The system language is mapped only when nothing, or an
        // empty string, was saved.
        string language = EasyStorage.LoadLanguage();
        if (string.IsNullOrEmpty(language)) {
            // no language settings
            // set system language
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    Localization.language = Define.EN_US;
                    break;

                case SystemLanguage.French:
                    Localization.language = Define.FR;
                    break;

                case SystemLanguage.Russian:
                    Localization.language = Define.RU;
                    break;

                case SystemLanguage.German:
                    Localization.language = Define.DE;
                    break;

                case SystemLanguage.Portuguese:
                    Localization.language = Define.PT;
                    break;

                case SystemLanguage.Japanese:
                    Localization.language = Define.JA;
                    break;

                case SystemLanguage.Korean:
                    Localization.language = Define.KO;
                    break;

                // Generic Chinese is treated like Traditional Chinese. Only ChineseSimplified maps
                // to ZH_CN.
                case SystemLanguage.ChineseTraditional:
                case SystemLanguage.Chinese:
                    Localization.language = Define.ZH_TW;
                    break;

                case SystemLanguage.ChineseSimplified:
                    Localization.language = Define.ZH_CN;
                    break;

                case SystemLanguage.Spanish:
                    Localization.language = Define.ES;
                    break;

                case SystemLanguage.Thai:
                    Localization.language = Define.TH;
                    break;

                // Any system language not listed falls back to EN_US. For example, an Italian
                // device gets EN_US.
                default:
                    Localization.language = Define.EN_US;
                    break;
            }
            // This settings event is reported only when the language was picked automatically, not
            // when it came from storage.
            KPI.Setting(KPI.GameSettingEvent.LanguageSystem, Localization.language);
        } else {
            // language setting found
            Localization.language = language;
        }

        // save language setting
        yield return null;
        // The language is saved on both paths, so the next launch takes the saved-language branch.
        EasyStorage.SaveLanguage(Localization.language);

        // setup screen
        yield return null;
        // Unity measures this timeout in seconds, so the screen may dim after 60 seconds without
        // input.
        Screen.sleepTimeout = 60;

        // setup indicator
        usesLastpage = false;
        GameObject automataObject = Automata.Instantiate(ViewObject(Consts.ViewCategory.AUTOMATA));
        this.automata = automataObject.GetComponentInChildren<Automata>();

        // setup member
        yield return null;
        // Eight gem counters start at zero.
        int gemMax = 8;
        this.gems = new int[gemMax];
        for (int i = 0; i < this.gems.Length; ++i)
        {
            this.gems[i] = 0;
        }

        // setup shop
        this.shopview.ResizeScrollPanel(this.rootScale);

        // incidence
        using (CSVLoader incidenceloader = new CSVLoader("CSV/incidence"))
        {
            // Each incidence row is stored at slot `lv - 1`, so lv 1 goes to slot 0. TryGetValue
            // overwrites `ret` with null when the key is missing, and Convert.ToInt32(null) gives
            // 0, so such rows get index -1 and are skipped. lv values must stay within 1 to the
            // row count.
            List<Dictionary<string, object>> incidencelist = incidenceloader.convert();
            this.incidences = new Incidence[incidencelist.Count];

            foreach (Dictionary<string, object> param in incidencelist)
            {
                object ret = -99;
                param.TryGetValue("lv", out ret);
                int index = Convert.ToInt32(ret) - 1;

                if (index >= 0)
                {
                    this.incidences[index] = new Incidence(param);
                }
            }

            // rockfix
            yield return null;
            // The rockfix table is read inside the incidence using block and disposed explicitly
            // below.
            CSVLoader rockfixloader = new CSVLoader("CSV/rockfix");
            List<Dictionary<string, object>> rockfixlist = rockfixloader.convert();
            this.rockfixes = new RockFix[rockfixlist.Count];

            int count = 0;
            // Kept rows are packed by `count` in CSV order rather than placed by lv. For example,
            // 10 rows with one lv 0 row fill slots 0 to 8 and leave slot 9 null.
            foreach (Dictionary<string, object> param in rockfixlist)
            {
                object ret = -99;
                param.TryGetValue("lv", out ret);
                int index = Convert.ToInt32(ret) - 1;

                if (index >= 0)
                {
                    this.rockfixes[count] = new RockFix(param);
                    count++;
                }
            }
            rockfixloader.Dispose();
        }

        // unlock
        yield return null;
        // Uses the same packed pattern as rockfix: rows with lv 1 or above fill the array from the
        // front, and unused tail slots stay null.
        using (CSVLoader unlockloader = new CSVLoader("CSV/unlock"))
        {
            List<Dictionary<string, object>> unlocklist = unlockloader.convert();
            this.unlocks = new Unlock[unlocklist.Count];

            int count = 0;
            foreach (Dictionary<string, object> param in unlocklist)
            {
                object ret = -99;
                param.TryGetValue("lv", out ret);
                int index = Convert.ToInt32(ret) - 1;

                if (index >= 0)
                {
                    this.unlocks[count] = new Unlock(param);
                    count++;
                }
            }
        }

        // character
        yield return null;
        using (CSVLoader characterloader = new CSVLoader("CSV/character"))
        {
            // Characters are filtered on id instead of lv. id 0 is kept, while a missing id
            // becomes -99 through `??` and is skipped. Kept rows are packed in CSV order.
            List<Dictionary<string, object>> characterlist = characterloader.convert();
            this.characters = new Character[characterlist.Count];

            int count = 0;
            foreach (Dictionary<string, object> param in characterlist)
            {
                object ret = -99;
                param.TryGetValue("id", out ret);
                int index = Convert.ToInt32(ret ?? -99);

                if (index >= 0)
                {
                    this.characters[count] = new Character(param);
                    count++;
                }
            }
        }

        // onetime item
        yield return null;
        // One OTItemData view is created for each one-time item in the table, so `onetimeItems`
        // and `onetimeItemDatas` share length and index.
        this.onetimeItems = OnetimeItem.LoadTable();
        int max = this.onetimeItems.Length;
        this.onetimeItemDatas = new OTItemData[max];
        for (int i = 0; i < max; ++i)
        {
            GameObject otiObject = OTItemData.Instantiate(ViewObject(Consts.ViewCategory.ONETIMEITEM));
            OTItemData oti = otiObject.GetComponentInChildren<OTItemData>();
            onetimeItemDatas[i] = oti;
        }

        // gate items
        yield return null;
        using (CSVLoader gateloader = new CSVLoader("CSV/gate"))
        {
            // Gates use the same id filter and packed order as characters.
            List<Dictionary<string, object>> gatelist = gateloader.convert();
            this.gates = new Gate[gatelist.Count];

            int count = 0;
            foreach (Dictionary<string, object> param in gatelist)
            {
                object ret = -99;
                param.TryGetValue("id", out ret);
                int index = Convert.ToInt32(ret ?? -99);

                if (index >= 0)
                {
                    this.gates[count] = new Gate(param);
                    count++;
                }
            }
        }

        // set event config
        yield return null;
        // Every tap area reports to this manager, except the introduction tap area, which is wired
        // to the intro so that its taps drive the intro.
        this.tapLeft.SetEventConfig(this);
        this.tapRight.SetEventConfig(this);
        this.tapBurst.SetEventConfig(this);
        this.tapGameInfoTop.SetEventConfig(this);
        this.tapGameInfoBottom.SetEventConfig(this);
        this.tapTutorial.SetEventConfig(this);
        this.tapIntroduction.SetEventConfig(this.manageIntro);
        this.tapStage.SetEventConfig(this);
        this.tapPlay.SetEventConfig(this);
        this.tapSelect.SetEventConfig(this);

        // setup tapstack
        this.tapstack = new List<TapInfo>(32);

        // create game views
        yield return null;
        // Caches the local position of the first 115 game views. `gameViews` must hold at least
        // that many, and GameInitSetUp later overwrites these entries with the offset positions.
        max = 115;
        this.gamePositions = new Vector3[max];
        for (int i = 0; i < max; ++i)
        {
            this.gamePositions[i] = this.gameViews[i].transform.localPosition;
        }

        // create buttons
        yield return null;
        // Each index from 0 to 21 is cast to a ButtonCategory. Depth defaults to 1, GAME uses 102,
        // and the three shop status categories use 5.
        max = 22;
        this.buttons = new Button[max][];
        this.buttonPositions = new Vector3[max];
        for (int i = 0; i < max; ++i)
        {
            int depth = 1;
            Consts.ButtonCategory category = (Consts.ButtonCategory)i;
            switch (category)
            {
                case Consts.ButtonCategory.GAME:
                    depth = 102;
                    break;

                case Consts.ButtonCategory.TITLE:
                    depth = 1;
                    break;

                case Consts.ButtonCategory.SHOP_STATUS_POWER:
                case Consts.ButtonCategory.SHOP_STATUS_BATTERY:
                case Consts.ButtonCategory.SHOP_STATUS_ALCHEMY:
                    depth = 5;
                    break;
            }

            // The array is sized from BUTTON_COUNTS[i], while the loop count comes from
            // ButtonSize(i). Each button is created under that category's view at the chosen depth
            // and tagged with the category.
            this.buttons[i] = new Button[Define.BUTTON_COUNTS[i]];
            for (int j = 0; j < ButtonSize(i); ++j)
            {
                GameObject buttonObject = Button.Instantiate(this, this.btnViews[i], depth);
                Button button = buttonObject.GetComponentInChildren<Button>();
                button.category = category;
                this.buttons[i][j] = button;
                // Stores the category's parent view position, writing the same value again for
                // each of its buttons.
                this.buttonPositions[i] = this.btnViews[i].transform.localPosition;
                // Because i stays below 22, only category 0 meets `i % 30 == 0`, so a frame is
                // yielded after each button of category 0 and never for the other categories.
                if (i % 30 == 0)
                {
                    yield return null;
                }
            }
        }

        // create numbers
        yield return null;
        // There are 31 number categories, each with NUM_MAX_DIGIT_MAIN[i] digit objects. Depth
        // defaults to 110, so DOLLAR, LEVEL and the two mission categories keep 110, and the
        // listed categories override it.
        max = 31;
        this.nums = new Num[max][];
        this.numsPositions = new Vector3[max];
        for (int i = 0; i < max; ++i)
        {
            Consts.NumCategory category = (Consts.NumCategory)i;
            this.nums[i] = new Num[Define.NUM_MAX_DIGIT_MAIN[i]];
            for (int digit = 0; digit < Define.NUM_MAX_DIGIT_MAIN[i]; ++digit)
            {
                int depth = 110;
                switch (category)
                {
                    case Consts.NumCategory.BATTERY_COUNT:
                    case Consts.NumCategory.BATTERY_MAXCOUNT:
                        depth = 0;
                        break;

                    case Consts.NumCategory.STATUS_POWER_MAIN:
                    case Consts.NumCategory.STATUS_BATTERY_MAIN:
                    case Consts.NumCategory.STATUS_ALCHEMY_MAIN:
                        depth = 8;
                        break;

                    case Consts.NumCategory.JEWEL:
                        depth = 300;
                        break;

                    case Consts.NumCategory.INFO_MISSIONLEVEL:
                        depth = 120;
                        break;

                    case Consts.NumCategory.DOLLAR:
                    case Consts.NumCategory.LEVEL:
                    case Consts.NumCategory.MISSION_NUMBER:
                    case Consts.NumCategory.MISSION_PERCENT:
                        break;

                    case Consts.NumCategory.STATUS_POWER:
                    case Consts.NumCategory.STATUS_BATTERY:
                    case Consts.NumCategory.STATUS_ALCHEMY:
                        depth = 21;
                        break;

                    case Consts.NumCategory.MISSION_INFO_NUMBER:
                        depth = 40;
                        break;

                    case Consts.NumCategory.GEM_A:
                    case Consts.NumCategory.GEM_B:
                    case Consts.NumCategory.GEM_C:
                    case Consts.NumCategory.GEM_D:
                    case Consts.NumCategory.GEM_E:
                    case Consts.NumCategory.GEM_F:
                    case Consts.NumCategory.GEM_G:
                    case Consts.NumCategory.GEM_H:
                        depth = 101;
                        break;
                }
                GameObject numObject = Num.Instantiate(this.numsViews[i], depth);
                Num num = numObject.GetComponentInChildren<Num>();
                this.nums[i][digit] = num;
            }
            this.numsPositions[i] = this.numsViews[i].transform.localPosition;
            // Yields a frame after categories 0, 10, 20 and 30.
            if (i % 10 == 0)
            {
                yield return null;
            }
        }

        // create backgrounds
        yield return null;
        // The background pool holds ROCK_MAX_Y_OFFSET more entries than BG_MAX. The rock collider
        // and rock grids below add the same number of extra rows.
        this.nextMovePositionY = 0.0f;
        max = Define.BG_MAX + Define.ROCK_MAX_Y_OFFSET;
        this.backgrounds = new BackGround[max];
        for (int i = 0; i < max; ++i)
        {
            GameObject bgObject = BackGround.Instantiate(ViewObject(Consts.ViewCategory.GROUND));
            BackGround bg = bgObject.GetComponentInChildren<BackGround>();
            this.backgrounds[i] = bg;
        }

        // create wall collisions
        yield return null;
        // One wall collider is created for each cell of a WALLCOL_MAX_X by WALLCOL_MAX_Y grid.
        this.collisionWalls = new Wall[Define.WALLCOL_MAX_X, Define.WALLCOL_MAX_Y];
        for (int x = 0; x < Define.WALLCOL_MAX_X; ++x)
        {
            for (int y = 0; y < Define.WALLCOL_MAX_Y; ++y)
            {
                GameObject wallObject = Wall.Instantiate(ViewObject(Consts.ViewCategory.COLLIDER_WALL));
                Wall wall = wallObject.GetComponentInChildren<Wall>();
                this.collisionWalls[x, y] = wall;
            }
        }

        // create rock collisions
        yield return null;
        this.collisionRocks = new Wall[Define.ROCKCOL_MAX_X, Define.ROCKCOL_MAX_Y + Define.ROCK_MAX_Y_OFFSET];
        for (int x = 0; x < Define.ROCKCOL_MAX_X; ++x)
        {
            for (int y = 0; y < Define.ROCKCOL_MAX_Y + Define.ROCK_MAX_Y_OFFSET; ++y)
            {
                GameObject wallObject = Wall.Instantiate(ViewObject(Consts.ViewCategory.COLLIDER_ROCK));
                Wall wall = wallObject.GetComponentInChildren<Wall>();
                this.collisionRocks[x, y] = wall;
            }
        }

        // initialize tutorial
        yield return null;
        // The tutorial is initialized after the collider grids exist and before the rocks are
        // created.
        this.tutorial.Init();

        // create rocks
        yield return null;
        // The rock grid has the same size as the rock collider grid only when ROCK_MAX_X and
        // ROCK_MAX_Y equal the ROCKCOL constants, because the two grids use separate constants.
        this.rocks = new Rock[Define.ROCK_MAX_X, Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET];
        for (int x = 0; x < Define.ROCK_MAX_X; ++x)
        {
            for (int y = 0; y < Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET; ++y)
            {
                GameObject rockObject = Rock.Instantiate(ViewObject(Consts.ViewCategory.ROCK), 4);
                Rock rock = rockObject.GetComponentInChildren<Rock>();
                this.rocks[x, y] = rock;
            }
        }

        // create cutlines
        yield return null;
        // Three cutlines are created, and each index is cast to a CutlineType.
        max = 3;
        this.cutlines = new Cutline[max];
        for (int i = 0; i < max; ++i)
        {
            GameObject cutlineObject = Cutline.Instantiate(ViewObject(Consts.ViewCategory.CUTLINE_BASE), (Consts.CutlineType)i);
            Cutline cutline = cutlineObject.GetComponentInChildren<Cutline>();
            this.cutlines[i] = cutline;
        }

        // hint
        yield return null;
        using (CSVLoader hintloader = new CSVLoader("CSV/hint"))
        {
            List<Dictionary<string, object>> hintlist = hintloader.convert();
            // Hints are placed directly at slot `id`, unlike the packed tables. ids must therefore
            // run from 0 to count - 1, and a skipped row leaves its slot null.
            this.hints = new Hint[hintlist.Count];

            foreach (Dictionary<string, object> param in hintlist)
            {
                object ret = -99;
                param.TryGetValue("id", out ret);
                int index = Convert.ToInt32(ret ?? -99);

                if (index >= 0)
                {
                    this.hints[index] = new Hint(param);
                }
            }
        }

        // load shop items
        yield return null;
        using (CSVLoader shoploader = new CSVLoader("CSV/shop"))
        {
            // Shops use the same direct id placement as hints, so shop ids must stay within 0 to
            // row count - 1.
            List<Dictionary<string, object>> shoplist = shoploader.convert();
            this.shops = new Shop[shoplist.Count];

            foreach (Dictionary<string, object> param in shoplist)
            {
                object ret = -99;
                param.TryGetValue("id", out ret);
                int index = Convert.ToInt32(ret ?? -99);

                if (index >= 0)
                {
                    this.shops[index] = new Shop(param);
                }
            }
        }

        // new unlock dialog
        yield return null;
        // The dialog prefab is parented with worldPositionStays set to false, so it keeps its
        // prefab-local layout under `rootMainView`.
        GameObject obj = Instantiate(Resources.Load("NewUnlockDialog")) as GameObject;
        obj.transform.SetParent(rootMainView.transform, false);
        this.newUnlockDialog = obj.GetComponent<NewUnlockDialog>();
        this.newUnlockDialog.gameManager = this;

        // character dialog
        yield return null;
        // Both unlock lists exist before the character dialog callbacks are wired, so a callback
        // never finds them null.
        this.unlockcharacters = new List<int>();
        this.nextunlockcharacters = new List<int[]>();
        GameObject cdialogObject = Instantiate(Resources.Load("CharacterDialog")) as GameObject;
        cdialogObject.transform.SetParent(rootMainView.transform, false);
        this.characterDialog = cdialogObject.GetComponent<CharacterDialog>();
        this.characterDialog.OnOpen = CharacterDialogOpen;
        this.characterDialog.OnClose = CharacterDialogClose;
        this.characterDialog.OnSelect = CharacterDialogSelect;
        this.characterDialog.gameManager = this;

        // character select
        yield return null;
        this.randoffset = 1;
        this.characterSelect.OnSelect = this.CharacterButtonSelect;

        // setup item effect values
        this.statusLVs = new int[3];
        for (int i=0; i<this.statusLVs.Length; ++i) {
            this.statusLVs[i] = 0;
        }

        // setup beginning equipment
        yield return null;
        // Equipment starts EMPTY, and UpdateEquipment is called at once so that the state built
        // from it matches.
        this.equipment = Consts.EquipmentType.EMPTY;
        this.UpdateEquipment();

        // reset
        yield return null;
        // Frees assets left unreferenced by the Resources loads above.
        Resources.UnloadUnusedAssets();

        // debug
        if (Define.DEBUG_GEMMAX)
        {
            // This debug branch saves the maximum of each of the three gems and the orichalcum
            // maximum, then persists everything with MasterSave.
            this.storage.SaveGem(Consts.RockType.RUBY, Define.NGEM_MAX);
            this.storage.SaveGem(Consts.RockType.EMERALD, Define.NGEM_MAX);
            this.storage.SaveGem(Consts.RockType.SAPPHIRE, Define.NGEM_MAX);
            this.storage.SaveLocalOrichalcum(Define.PGEM_MAX);
            this.storage.MasterSave();
        }
        if (Define.DEBUG_GEMRESET)
        {
            // The reset branch passes the negated maximum for each gem and resets orichalcum
            // before persisting.
            this.storage.SaveGem(Consts.RockType.RUBY, -Define.NGEM_MAX);
            this.storage.SaveGem(Consts.RockType.EMERALD, -Define.NGEM_MAX);
            this.storage.SaveGem(Consts.RockType.SAPPHIRE, -Define.NGEM_MAX);
            this.storage.ResetLocalOrichalcum();
            this.storage.MasterSave();
        }
        if (Define.DEBUG_FORCE_FIRSTGAMEOVER)
        {
            this.storage.SaveFirstGameOver(0);
        }

        // change
        yield return null;
        // Hands over to GameInitSetUp.
        this.sequence = Consts.GameSequence.INIT_SETUP;
    }

    /// <summary>
    /// The second stage: it clears the tutorial sequences, runs ShopInit and then GameInit, resumes
    /// music, and applies the screen offset to the views.
    /// </summary>
    private IEnumerator GameInitSetUp()
    {
        Debug.Log("GameInitSetUp");
        yield return null;

        // setup
        this.firstSequence = Consts.TutorialSequence.EMPTY;
        this.shopSequence = Consts.TutorialSequence.EMPTY;
        this.endlessSequence = Consts.TutorialSequence.EMPTY;
        this.showTitleTutorial = false;

        // setup shop items
        this.toggleEveryPlay.enabled = true;
        ShopInit();

        // setup game
        GameInit();

        // start bgm
        this.manageSound.ResumeBGM();

        // offset
        yield return null;
        // Half of `rootScale.offset` shifts each view group by a different multiple. For an offset
        // of 100 the shift is 50: BASE moves by -50, FIXED_INFO_TOP by +50, TITLELOGO by +100 and
        // MESSAGE_M by -25. Clouds and the listed menu views stay where they are.
        float offset = this.rootScale.offset / 2.0f;
        for (int i = 0; i < 115; ++i)
        {
            Consts.ViewCategory vc = (Consts.ViewCategory)i;
            Vector3 position = ViewTransform(i).localPosition;
            switch (vc)
            {
                case Consts.ViewCategory.FIXED_INFO_BOTTOM:
                case Consts.ViewCategory.LETTER_M:
                case Consts.ViewCategory.TUTORIAL_M:
                case Consts.ViewCategory.BASE:
                    position.y += -offset;
                    break;

                case Consts.ViewCategory.UPGRADE_M:
                case Consts.ViewCategory.OFFSET_FIXED_2:
                case Consts.ViewCategory.FIXED_INFO_TOP:
                case Consts.ViewCategory.SHOPSTATUS:
                case Consts.ViewCategory.CHARACTER_STATUS:
                case Consts.ViewCategory.TUTORIAL_MIDDLE:
                case Consts.ViewCategory.DIALOG_PARENT:
                case Consts.ViewCategory.PUK_DIALOG:
                    position.y += offset;
                    break;

                case Consts.ViewCategory.TITLELOGO:
                case Consts.ViewCategory.OFFSET_FIXED:
                case Consts.ViewCategory.TUTORIAL_PICTURE:
                    position.y += offset * 2.0f;
                    break;

                case Consts.ViewCategory.CLOUD_NORMAL:
                case Consts.ViewCategory.CLOUD_ENDLESS:
                case Consts.ViewCategory.CLOUD_CHALLENGE:
                    break;

                case Consts.ViewCategory.MESSAGE_M:
                    position.y += -offset * 0.5f;
                    break;

                case Consts.ViewCategory.HOWTO_M:
                case Consts.ViewCategory.OPTION_M:
                case Consts.ViewCategory.RESULT_M:
                case Consts.ViewCategory.RANKUP_M:
                case Consts.ViewCategory.PAUSEMENU_M:
                case Consts.ViewCategory.STAGEINFO_M:
                    break;
            }

            // The ROCK view is raised a further 2 × ROCK_MERGIN_HEI × ROCK_MAX_Y_OFFSET, on top of
            // any switch shift.
            float y_ofs = Define.ROCK_MERGIN_HEI * Define.ROCK_MAX_Y_OFFSET;
            if (vc == Consts.ViewCategory.ROCK)
            {
                position.y += y_ofs * 2.0f;
            }

            // The transform and the cache are written together so that `gamePositions` matches the
            // view's actual offset position.
            ViewTransform(i).localPosition = position;
            this.gamePositions[i] = position;
        }

        // active battery
        yield return null;
        this.battery.gameObject.SetActive(true);
        ViewObject(Consts.ViewCategory.CLOUD_NORMAL).SetActive(true);
        ViewObject(Consts.ViewCategory.CLOUD_ENDLESS).SetActive(true);

        // scaling
        yield return null;
        // The collision root takes the main view's scale, so colliders line up with the scaled
        // visuals.
        this.gameCollision.transform.localScale = this.rootMainView.transform.localScale;

        // update ui
        yield return null;
        // After `yield return null`, this waits for the end of the frame so the UI has rendered
        // once before the interstitial loads.
        yield return new WaitForEndOfFrame();

        // load interstitial
        LoadInterstitial();

        // setup wording
        if (storage.LoadShowFirst() == 0)
        {
            // ShowFirst 0 means not yet chosen. It becomes 1 when no missions are saved and 2
            // otherwise, and a nonzero value is never changed here.
            if (storage.LoadMissionSize() == 0)
            {
                storage.SaveShowFirst(1);
            }
            else
            {
                storage.SaveShowFirst(2);
            }
        }

        // setup dialogs
        this.endlessbonusDialog.OnOpen = EndlessBonusOpen;
        this.endlessbonusDialog.OnClose = EndlessBonusClose;
		this.versionupbonusDialog.OnOpen = VersionUpBonusOpen;
        this.versionupbonusDialog.OnClose = VersionUpBonusClose;
        this.newrecordDialog.OnOpen = NewRecordDialogOpen;
        this.newrecordDialog.OnClose = NewRecordDialogClose;

        // progress
        this.sequence = Consts.GameSequence.INIT_SDK;
    }

    /// <summary>
    /// The third stage: it starts Tapjoy, Facebook and ad utilities, waits briefly, and activates
    /// GameCenter.
    /// </summary>
    private IEnumerator GameInitSDK()
    {
        Debug.Log("GameInitSDK");
        yield return null;

        // setup sdk
        this.manageTapjoy = new TapjoyManager();
        this.manageTapjoy.Enable();
        this.tapjoy.SetActive(true);

		// The debug flag sets `showTJAnnounce`; otherwise `useTJAnnounce` is set.
		if (Define.DEBUG_TAPJOY)
        {
            showTJAnnounce = true;
        } else {
            useTJAnnounce = true;
        }

        // wait for SDK ready
        FB.Init(null, null, null);
        InitAdfurikunUtility();
        float startTime = Time.realtimeSinceStartup;
        // The loop ends once either SDK is ready or after one second of real time, polling every
        // 0.1 s. If neither is ready, about ten polls pass and start-up continues anyway; real
        // time is used so timeScale does not stretch the wait.
        while (!Tapjoy.IsConnected && !FB.IsInitialized)
        {
            if(Time.realtimeSinceStartup - startTime >= 1.0f) break;
            yield return new WaitForSeconds(0.1f);
        }
        // These logs report the state as it stands after the wait, whether or not the SDKs
        // connected.
        Debug.Log("Soomla initialized.");
        Debug.Log("Tapjoy initialized. connected: " + Tapjoy.IsConnected);
        Debug.Log("FB initialized. initialized: " + FB.IsInitialized);

        // GCの初期化待ち
        GameCenter.Activate();

        // progress
        this.sequence = Consts.GameSequence.INIT_INTRO;
    }

    /// <summary>
    /// The fourth stage: it sets the frame rate, plays the intro scroll to its end, removes the
    /// intro, and fades the title in.
    /// </summary>
    private IEnumerator GameInitIntro()
    {
        Debug.Log("GameInitIntro");
        yield return null;

        Resources.UnloadUnusedAssets();
        // slow mode
        if (Define.DEBUG_SLOW_MODE)
        {
            // Slow mode turns vSync off and targets 15 fps. Otherwise vSync is on and the target
            // is 60 fps.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 15;
        }
        else
        {
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = 60;
        }

        // do scroll intro
        this.manageIntro.StartScroll();
        // Waits frame by frame for the scroll to finish, which includes the case where the user
        // skips it.
        while (!this.manageIntro.finished)
        {
            yield return new WaitForEndOfFrame();
        }
        if (Define.USE_INTRO_BGM)
        {
            this.manageSound.StopBGM();
        }
        // A 0.3 s pause after the music stops and before the intro object is destroyed. The
        // introduction is marked as seen only after it has finished.
        yield return new WaitForSeconds(0.3f);
        Destroy(this.manageIntro.gameObject);
        this.manageIntro = null;
        this.storage.SaveIntroduction(true);

        // Enables the per-frame update only now, after the intro is gone.
        this.isEnableUpdate = true;

        // start effect
        this.bgFade.Init(1);
        this.manageSound.PlayTitle();

        // setup to appear
        this.ViewObject(Consts.ViewCategory.BASE).SetActive(true);
        this.ViewObject(Consts.ViewCategory.TAPAREA).SetActive(true);
        yield return StartCoroutine(this.bgFade.FlashIn());

        // popup signin loading
        ShowPopupLoading(0f);

        // progress
        this.sequence = Consts.GameSequence.INIT_NET;
    }

    /// <summary>
    /// The fifth stage: it sets up the URL builder and network client, runs the server calls in
    /// order, checks purchases, and signs in.
    /// </summary>
    private IEnumerator GameInitNet()
    {
        Debug.Log("GameInitNet");
        yield return null;

        if (Define.DEBUG_SKIP_NET)
        {
            // Skipping the network jumps straight to INIT_DATA, so nothing below runs, including
            // sign-in.
            this.sequence = Consts.GameSequence.INIT_DATA;
            yield break;
        }

        // create url generator header
        this.genURL = new GenURL();
        // GenURL is given storage before being handed to the network client, which uses it to
        // build requests.
        this.genURL.Init(storage);
        this.net.Init(genURL, storage, this.messageDialog, this.infoWebview, this.manageSound);

        // debug server info
        switch (GenURL.GetHostType())
        {
            case GenURL.HostType.Release:
                debugLabelServer.gameObject.SetActive(false);
                break;

            case GenURL.HostType.Staging:
                debugLabelServer.gameObject.SetActive(true);
                debugLabelServer.text = "STG";
                break;

            case GenURL.HostType.Develop:
                debugLabelServer.gameObject.SetActive(true);
                debugLabelServer.text = "DEV";
                break;
        }

        // initialize network
        bool result_init = true;
        yield return net.Initialize(delegate (Network.InitializeResult result)
        {
            if (result == Network.InitializeResult.Error)
            {
                result_init = false;
            }
        });

        // stop on initialize error
        if (result_init == false)
        {
            this.sequence = Consts.GameSequence.APP_END;
            yield break;
        }

        // network inits
        yield return net.CheckVersion();
        yield return net.Information();
        yield return net.UpdateAdRatio();
        yield return net.Present(delegate(int present_num)
        {
            // The register sound plays only when at least one present arrived.
            if (present_num > 0)
            {
                manageSound.PlayRegi(0f);
            }
        });
        yield return net.UpdateUnlock();

        // check verify
        Network.VerifyResult vresult = Network.VerifyResult.Success;
        yield return net.Verify(true, delegate (Network.VerifyResult result)
        {
            vresult = result;
        });
        if (vresult == Network.VerifyResult.SuccessVerify)
        {
            manageSound.PlayRegi(0.5f);
            ShowInformationDialog(string.Empty, Utility.LocalizeText("PURCHASE-SUCCESS"));
            while (messageDialog.IsVisible())
            {
                yield return null;
            }
        }

        // auto sign-in
        if (EasyStorage.LoadFirstGpgSignInCheck() == 0)
        {
            Debug.Log("初回自動サインイン");
            // After sign-in, the character unlock check runs as a coroutine on this manager with
            // the loaded characters and storage.
            GameCenter.GameSignIn(genURL, ()=>{
                StartCoroutine(GameCenter.UnlockCheck(this.characters, this.storage, this));
            });
            EasyStorage.SaveFirstGpgSignInCheck(1);
        }
        else if (EasyStorage.LoadGPGSignIn() != 0)
        {
            Debug.Log("自動サインイン");
            GameCenter.GameSignIn(genURL, ()=>{
                StartCoroutine(GameCenter.UnlockCheck(this.characters, this.storage, this));
            });
        }

        // progress
        this.sequence = Consts.GameSequence.INIT_DATA;
    }
}
