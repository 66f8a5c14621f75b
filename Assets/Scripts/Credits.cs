/*
 * Fills a UIScrollList with credit rows once, when the component wakes, then moves the list's
 * ScrollPosition every frame in an endless loop. Populate calls three builders in display order.
 * Each builder instantiates a prefab, sets the row text through its UIListItemContainer and
 * appends the row with AddItem, so list order equals call order. The only state the builders share
 * is bLeft, which only the picture builder reads and flips. OnEnable rewinds the roll whenever the
 * object is shown, and Update advances it by speed and wraps it past the end.
 */
using UnityEngine;

/// <summary>
/// Builds the scrolling credits roll once and then scrolls it continuously, wrapping from the
/// bottom back to the top.
/// </summary>
public class Credits : MonoBehaviour
{
    /// <summary>
    /// The list that receives every created row. Awake fills it, and OnEnable and Update drive its
    /// ScrollPosition, so it must be assigned before Awake runs.
    /// </summary>
    public UIScrollList scrollList;
    /// <summary>
    /// Prefab shared by plain text rows and section headers. It needs a UIListItemContainer at its
    /// root, and headers also need a SpriteText somewhere in its hierarchy.
    /// </summary>
    public GameObject creditPrefab;
    /// <summary>
    /// Prefab for picture rows. It needs a UIListItemContainer at its root plus a SpriteText and a
    /// PackedSprite in its hierarchy.
    /// </summary>
    public GameObject creditPrefabPicture;

    /// <summary>
    /// Starts false, so the first picture row keeps the prefab's layout and the second is mirrored.
    /// Only the picture overload of CreateCredit changes it, and nothing resets it after Populate.
    /// </summary>
    bool bLeft = false;
    /// <summary>
    /// Scroll rate in thousandths of the list per second, as Update scales it. Zero holds the roll
    /// still.
    /// </summary>
    public float speed;

    /// <summary>
    /// Unity runs Awake before this object's first OnEnable, so the rows exist before the first
    /// rewind of the scroll position.
    /// </summary>
    void Awake()
    {
        // Items are added only here. Because Awake runs once per instance, re-enabling the object
        // does not duplicate the list.
        Populate();
    }

    /// <summary>
    /// This also runs on the very first enable, right after Awake. Only the scroll position is
    /// rewound here. The rows and bLeft stay as Populate left them.
    /// </summary>
    void OnEnable()
    {
        // Each time the credits are shown, they restart from the top.
        scrollList.ScrollPosition = 0f;
    }

    /// <summary>
    /// Multiplying by Time.deltaTime makes the rate per second rather than per frame. Only an
    /// overshoot past the top end is checked, so the wrap applies only while speed is positive. A
    /// negative speed would move the position down with no lower bound.
    /// </summary>
    void Update()
    {
        // ScrollPosition is a 0..1 fraction of the list, so speed is in thousandths of the list
        // per second. For example, speed 10 gives 0.01 per second, so a full pass takes about 100
        // seconds.
        scrollList.ScrollPosition += (speed/1000f) * Time.deltaTime;
        // The small margin past 1 lets the last entries scroll fully out before the wrap.
        if(scrollList.ScrollPosition > 1.015f)
        {
            // Restarting slightly below 0 lets the first header scroll in from off the edge
            // instead of popping in at the top.
            scrollList.ScrollPosition = -0.015f;
        }
    }

    /// <summary>
    /// Call order is display order. Headers come from CreateHeader. The int overload creates
    /// picture entries, and the number is the frame of that entry's picture. Entries of " " are
    /// blank spacer rows between tiers.
    /// </summary>
    void Populate()
    {
        // The builders append in call order, so this header is the first row and sits at
        // ScrollPosition 0, where OnEnable rewinds to. The picture rows across all sections use
        // frames 0 through 21, each exactly once.
        CreateHeader("The Men Who Wear Many Hats");
            // This is the first picture row, so bLeft is false here and the row keeps the prefab
            // layout. The next picture row, on the following line, is the first mirrored one.
            CreateCredit("Tobin Marsh",15);
            CreateCredit("Silas Grove",14);

        CreateHeader("Art");
            // This is the third picture row. Alternation continues across the Art header because
            // headers do not change bLeft, so this row is unmirrored and the Audio row below is
            // mirrored.
            CreateCredit("Wren Talbot",19);

        CreateHeader("Audio");
            CreateCredit("Otis Vale",20);

        CreateHeader("Additional Art");
            CreateCredit("Lyle Prewitt",21);
            CreateCredit("Noor Castell",11);

        CreateHeader("Special Thanks");
            // This row uses the text-only overload, so it is built from creditPrefab, carries no
            // picture and leaves the alternation untouched.
            CreateCredit("All our dumb friends");

        // Inside this section, tiers are separated by single-space spacer rows, not headers. They
        // therefore get neither the extra leading blank line nor the larger header size.
        CreateHeader("Kickstarters");
            // The picture alternation continues from the earlier sections. This row is the seventh
            // picture row overall, so it is unmirrored and the next one is mirrored.
            CreateCredit("King Dorian Fell",10);
            CreateCredit("King Ansel Harrow Quimby",4);
            CreateCredit("King Felix Ostrand",1);
            CreateCredit("King Casimir Bonnetkeeper",0);
            CreateCredit("King Ivo Brandt",17);
            // The spacer is text-only, so the alternation carries across it. The picture row above
            // is the eleventh and unmirrored, and the one below is the twelfth and mirrored.
            CreateCredit(" ");
            // The first row of this tier. Its picture and text come out mirrored because bLeft was
            // left true by the previous picture row.
            CreateCredit("Prince Emory Tuck",16);
            CreateCredit("Prince Rufus Cole Dray",6);
            CreateCredit("Prince Matteo Rivas Oro",5);
            CreateCredit("Prince Teodor \"Grimshank\" Alves",2);
            CreateCredit("Prince Ashrender",18);
            CreateCredit("Prince Haruto Minase",12);
            CreateCredit("Prince Konrad von Reedmarsh",13);
            CreateCredit("Prince K7Nightowl",9);
            CreateCredit("Prince Anders Lindqvist",8);
            CreateCredit("Princess Cleo Harker's Consort",7);
            CreateCredit("Prince Jules Brenner",3);
            // From here to the end of Populate every row is text-only. bLeft is therefore no
            // longer flipped, and after the 22 picture rows above it ends back at false.
            CreateCredit("Princess Noor Castell");
            CreateCredit("Prince Dale Corrigan");
            CreateCredit("Prince Hugo Falk");
            CreateCredit("Prince Gunther Lenz");
            CreateCredit("Prince Warren Holt");
            CreateCredit("Prince Miles Ashby");
            CreateCredit("Prince Lowell Whitcombe");
            CreateCredit("Princess Mara Quill");
            CreateCredit(" ");
            // Each tier from here on is plain text built the same way as the rows above. Only the
            // spacer rows mark where one tier stops and the next begins.
            CreateCredit("Duke TealOtterPlays");
            CreateCredit("Duchess Idonea Roth");
            CreateCredit("Duke Oswin K.");
            CreateCredit("Duchess Helena Sorvik");
            CreateCredit("Duke J.R. Fowler");
            CreateCredit("Duchess Celestina Ybarra");
            CreateCredit("Duke Harold P-Smythe");
            CreateCredit("Duke toasty");
            CreateCredit("Duke Norbert Kessel");
            CreateCredit("Duke Barrett Hollins");
            CreateCredit("Duke Kenta Moriyama (Morikai)");
            CreateCredit("Duke Grady Vanholt");
            CreateCredit("Duke Elliot Drask");
            CreateCredit("Duchess Tess Whitcombe");
            CreateCredit("Duke Quillby");
            CreateCredit("Duchess Polly Marchand");
            CreateCredit("Duchess Ruth Abernathy");
            CreateCredit("Duchess Zelvari");
            CreateCredit("Duke Vortrek");
            CreateCredit("Duke Tomas Ferreira");
            CreateCredit(" ");
            // Rows are appended one by one. A long section like this one makes the list longer,
            // and so, at a fixed speed, makes the whole roll take longer to pass.
            CreateCredit("Viscount Neville Ashcroft");
            CreateCredit("Viscount Rupert D");
            CreateCredit("Viscount Grandpa Tulloch");
            CreateCredit("Viscount Brightdeck Studio");
            CreateCredit("Viscount Sal Verducci");
            CreateCredit("Viscount Declan Foyle");
            CreateCredit("Viscount Roland Beaumont");
            CreateCredit("Viscountess Gia Lombardo");
            CreateCredit("Viscount melkito");
            CreateCredit("Viscount @QRondo");
            CreateCredit("Viscount Reid Gossman");
            CreateCredit("Viscount Mr. Juggler");
            CreateCredit("Viscount Nicky Pardo");
            CreateCredit("Viscount Brent Hollister");
            CreateCredit("Viscount Pickles from Toledo");
            CreateCredit("Viscount Vesterik Halmanoja");
            CreateCredit("Viscount Ezra Valdin");
            CreateCredit("Viscount Bartolph Cedric Morvanius");
            CreateCredit("Viscount Biscuit, Faithful Hound");
            CreateCredit("Viscount Finn 'High Roller' Gaskell");
            CreateCredit("Viscount Kurt Doherty");
            CreateCredit("Viscount Coiled");
            CreateCredit("Viscount Tan Wei Ling");
            CreateCredit("Viscount Gus");
            CreateCredit("Viscount Boyd Larkin");
            CreateCredit("Viscount T. Q. Vu");
            CreateCredit("Viscount :)");
            CreateCredit("Viscount Quentin Brauer");
            CreateCredit("Viscountess Miriam Oakes");
            CreateCredit("Viscount Forrest Ambler");
            CreateCredit("Viscount Stu McBreeze");
            CreateCredit("Viscount Clive Hadley");
            CreateCredit("Viscountess GrumpyLass");
            CreateCredit("Viscount Rod Weasel");
            CreateCredit("Viscountess Tara Bellini");
            CreateCredit("Viscount Alpaca");
            CreateCredit("Viscount Desmond Pryce");
            CreateCredit("Viscount Lorenz Weissbach");
            CreateCredit("Viscount Jonas Brunner");
            CreateCredit("Viscount Glen Saunders");
            CreateCredit(" ");
            // Since ScrollPosition is a fraction of the whole list, adding or removing rows
            // anywhere changes how fast each row moves across the screen at a given speed.
            CreateCredit("Baron Vic Westcott");
            CreateCredit("Baron Fr. Ambrose H Kettle, Sr.");
            CreateCredit("Baron Iker Mendoza");
            CreateCredit("Baron Walt Dunmore");
            CreateCredit("Baron Kai Zheng");
            CreateCredit("Baron Myles Tarrant");
            CreateCredit("Baron Spencer \"Spencer Dunmore\" Dunmore");
            CreateCredit("Baron Nigel Crawley");
            CreateCredit("Baron Harvey Q Mulgrew");
            CreateCredit("Baron Gus Apollo");
            CreateCredit("Baron Ignatius Moretti");
            CreateCredit("Baron Lou Ferrante");
            CreateCredit("Baron Archer Lindow");
            CreateCredit("Baron Gordon F Tibbs");
            CreateCredit("Baron mochiwarrior");
            CreateCredit("Baron Angus Dunbar");
            CreateCredit("Baron Buried Lantern Studio");
            CreateCredit("Baron Dennis Kwok");
            CreateCredit("Baron Wade Petrakis");
            CreateCredit("Baron Hamish \"Equally Dapper or Rugged\" Pike");
            CreateCredit("Baron Corey BergHaus");
            CreateCredit("Baron Velnor ap Morrith");
            CreateCredit("Baron Elliot K. @parallax Hendricks");
            CreateCredit("Baroness Marisol T. Quintero");
            CreateCredit("Baron Graham Pelling");
            CreateCredit("Baron Kai Seo");
            CreateCredit("Baroness Rosalind B. Ferri");
            CreateCredit("Baron Hank (Smaugling) Cassidy -'cause I'm hot that way (oh snap!)");
            CreateCredit("Baron Liam R. Doyle");
            CreateCredit("Baron Harjit Bains, Moose Tamer");
            CreateCredit("Baron Colm McGarvey");
            CreateCredit("Baron gus@guswebber.example");
            CreateCredit("Baron Vito Scarpa");
            CreateCredit("Baron Dwayne Holloway");
            CreateCredit("Baron Tavik");
            CreateCredit("Baron Edmund Crane");
            CreateCredit("Baroness Yumi Mulgrew");
            CreateCredit("Baron Leif Magnusson");
            CreateCredit("Baron Grogwell Barnacle");
            CreateCredit("Baron Forrest Lindenbaum");
            CreateCredit("Baron His Excellency P. Wm. Harcourt");
            CreateCredit("Baroness Pemmi Larue");
            CreateCredit("Baron Tuomas Lehtola");
            CreateCredit("Baroness Darcy Whitlow");
            CreateCredit("Baron Øyvind Rødal");
            CreateCredit("Baron Hank W Strider");
            CreateCredit("Baroness Hana Park");
            CreateCredit("Baron Ned Woodley");
            CreateCredit("Baroness Bea Whitaker");
            CreateCredit("Baron Alaric from Dunmere");
            CreateCredit("Baron Salvatore LoPresti");
            CreateCredit("Baron Tamagoya");
            CreateCredit("Baron Hugo Brandl");
            CreateCredit("Baron Hugo Sotomayor");
            CreateCredit("Baron Brody M.");
            CreateCredit("Baron Mattias");
            CreateCredit("Baron Glen Wisniewski Sr.");
            CreateCredit("Baron Dougie McTavish");
            CreateCredit("Baron Pookiedoodle");
            CreateCredit("Baron Lionel Bastien");
            CreateCredit("Baron Elliot N Strauss");
            CreateCredit("Baron Niall O'Shea");
            CreateCredit("Baron R. Hastings");
            CreateCredit("Baron Zed");
            CreateCredit("Baron Brock Tanner");
            CreateCredit("Baron Señor Ignacio & Mezcal Forge");
            CreateCredit("Baron Graham Bertolli");
            CreateCredit("Baron Finn Crimson");
            CreateCredit("Baron tobi makes kaboom");
            CreateCredit("Baron Abe Whitfield");
            CreateCredit("Baron Jody Franks");
            CreateCredit("Baron Tinker");
            CreateCredit("Baron Gaston Morel");
            CreateCredit("Baron Hal Kessler");
            CreateCredit("Baron Declan Moosbrugger");
            CreateCredit("Baron mochiboy rin");
            CreateCredit("Baron Ferdinand K. Stahl");
            CreateCredit("Baron Roland Pierce");
            CreateCredit("Baron Fabio zu Lindenfels");
            CreateCredit("Baroness Vivian Tran");
            CreateCredit("Baron Clay R. Whitcombe");
            CreateCredit("Baron shinobu");
            CreateCredit("Baron Mr Felix Ashdown");
            CreateCredit("Baron Garrett L Cooper III");
            CreateCredit("Baron Declan Fairbrook");
            CreateCredit("Baroness Flo Hunt");
            CreateCredit("Baroness mjpeachtree");
            CreateCredit("Baron Lou Hatchet");
            CreateCredit("Baron Warren Brook");
            CreateCredit("Baron Nelson Pagliarini");
            CreateCredit("Baron Iker Kingsley");
            CreateCredit("Baroness Lirael Weissman");
            CreateCredit("Baroness Eve Nakagawa");
            CreateCredit("Baron Ezekiel");
            CreateCredit("Baron Bertram K Oakley");
            CreateCredit("Baron Bertram Verity");
            CreateCredit("Baron Caleb Renfro");
            CreateCredit("Baron Ferdinand MacLeod");
            CreateCredit("Baron Vikram Stoltz");
            CreateCredit("Baron Tsurumaki");
            CreateCredit("Baron Nelson J. Wozniak");
            CreateCredit("Baron Augustus Reinholt");
            CreateCredit("Baroness Noor Seong");
            CreateCredit("Baroness Clara Dunleavy");
            CreateCredit("Baron Kit \"Brawny Z\" Przybylski");
            CreateCredit("Baron Declan Shrubb");
            CreateCredit("Baroness Margaret Peril Ashford");
            CreateCredit("Baron Norbert Delgado");
            CreateCredit("Baron Nelson Rinaldi");
            CreateCredit("Baron Hugo \"FreshLegs\" Abrams");
            CreateCredit("Baron Benny Schwab");
            CreateCredit("Baron Mr. Dermot Hollenbeck");
            CreateCredit("Baroness Leah Cartwright");
            CreateCredit("Baron Julian \"Pikkolo\" Dimaano");
            CreateCredit("Baron kanato");
            CreateCredit("Baron Grant Silverstein");
            CreateCredit("Baron A Ledger-Roller");
            CreateCredit("Baron Farid \"NotQuiteFast\" Rahimi");
            CreateCredit("Baron Stu Hrytsenko");
            CreateCredit("Baron Joost Ten Bergen");
            CreateCredit("Baroness Corinne Valais");
            CreateCredit("Baroness Ingrid Fenske");
            CreateCredit("Baron Benji R.");
            CreateCredit("Baron Sigurd Holmvik");
            CreateCredit(" ");
            // The last tier. Its final entry becomes the last row of the list, which is what
            // scrolls out just before Update wraps back to the top.
            CreateCredit("Knight Vera Lam");
            CreateCredit("Knight Dov Petrescu");
            CreateCredit("Knight Lionel \"Tender\" Brewer");
            CreateCredit("Knight Ned Kaufmann");
            CreateCredit("Knight Soren Petrie");
            CreateCredit("Knight Nelson Drescher");
            CreateCredit("Knight Mr. Smorken");
            CreateCredit("Knight Lionel Q. Pemberly, IV, Gentleman Abroad");
            CreateCredit("Knight Blake Tremont");
            CreateCredit("Knight Nigel Brandhorst");
            CreateCredit("Knight Gordie Stauffer");
            CreateCredit("Knight Ignaz Wendt");
            CreateCredit("Knight Seraphina Briarwood");
            CreateCredit("Knight Veleslav, Balkan Prodigy");
            CreateCredit("Knight Harlo Kin");
            CreateCredit("Knight Maija Koskela");
            CreateCredit("Knight Gianluca Orsini");
            CreateCredit("Knight Kai Natter");
            CreateCredit("Knight Finn Callaghan");
            CreateCredit("Knight Zoran & Lidia");
            CreateCredit("Knight Jo \"Joverlord\" Keene");
            CreateCredit("Knight Dustin Hale");
            CreateCredit("Knight Colm Reed Mulgrew");
            CreateCredit("Knight Oleg Sorokin");
            CreateCredit("Knight Diego Prado");
            CreateCredit("Knight Blaine Hart-Vickery");
            CreateCredit("Knight Soru");
            CreateCredit("Knight Clay Dvorak");
            CreateCredit("Knight Rex Dunne");
            CreateCredit("Knight R. Mason Cove");
            CreateCredit("Knight Earl Quickfeather");
            CreateCredit("Knight Dale T. Ferguson, Solicitor");
            CreateCredit("Knight Percival Vance Tanner");
            CreateCredit("Knight K. Felix Brandeis");
            CreateCredit("Knight Corey T. Fletcher");
            CreateCredit("Knight Rosalie D. Carver");
            CreateCredit("Knight Bud Zielinski");
            CreateCredit("Knight Hank Dorfmeister");
            CreateCredit("Knight Loretta Ashgrove");
            CreateCredit("Knight Horace M Delacroix III");
            CreateCredit("Knight Morvina, Capped Sketcher with Marionettes");
            CreateCredit("Knight Lionel Gilder");
            CreateCredit("Knight Agnes Kleinfeld");
            CreateCredit("Knight Roy Fedora");
            CreateCredit("Knight Takeshi Arai");
            CreateCredit("Knight Ignatius Lundgaard");
            CreateCredit("Knight Corey Gaskell");
            CreateCredit("Knight Rhys Pennock");
            CreateCredit("Knight Stu Buck");
            CreateCredit("Knight Vop");
            CreateCredit("Knight Lone Shirogane Fan Society");
            CreateCredit("Knight Anonymous");
            CreateCredit("Knight Lionel Vandermeer");
            CreateCredit("Knight Colm Blue");
            CreateCredit("Knight Colm Feller");
            CreateCredit("Knight Bertie Smythe");
            CreateCredit("Knight Graham Osorio");
            CreateCredit("Knight z3ph");
            CreateCredit("Knight kuudere07");
            CreateCredit("Knight Tariq Navarro");
            CreateCredit("Knight Boyd Stallworth");
            CreateCredit("Knight Kit Oldfield");
            CreateCredit("Knight Lenny Schiller");
            CreateCredit("Knight T_o_b_e");
            CreateCredit("Knight Kit Wieczorek");
            CreateCredit("Knight Niall Becker");
            CreateCredit("Knight Clint Eastfield");
            CreateCredit("Knight Kit Holmes");
            CreateCredit("Knight Desmond \"Ch4os\" Lindgren");
            CreateCredit("Knight Zarneth");
            CreateCredit("Knight Stella Pennarum");
            CreateCredit("Knight Clement Farrow");
            CreateCredit("Knight Ivy Castleton");
            CreateCredit("Knight Aksel T. Brekke");
            CreateCredit("Knight Lowell Whitcombe");
            CreateCredit("Knight Eero Salminen");
            CreateCredit("Knight Dorian Tully");
            CreateCredit("Knight KipQux");
            CreateCredit("Knight Seth \"Wee K-blast\" Ramsay");
            CreateCredit("Knight Dirk Mason");
            CreateCredit("Knight Sir Corey \"Dapper One\" Ozolins, Bart.");
            CreateCredit("Knight Elias Ferro-McBride");
            CreateCredit("Knight Bianca Moutinho");
            CreateCredit("Knight Wispburner");
            CreateCredit("Knight Wild Vizier Dagon");
            CreateCredit("Knight Seth Talley");
            CreateCredit("Knight Ilkka Ferdinand Rantanen");
            CreateCredit("Knight Gordie Dizon");
            CreateCredit("Knight Molly Fenwick");
            CreateCredit("Knight Margaret Pruitt");
            CreateCredit("Knight Rolf Mitten");
            CreateCredit("Knight A Courteous Paladin");
            CreateCredit("Knight Amber Joy");
            CreateCredit("Knight Dane Ravencroft");
            CreateCredit("Knight Felix Elderton");
            CreateCredit("Knight Tobias Lin - Turnip Folk Studio, Inc.");
            CreateCredit("Knight Sir Ncubed");
            CreateCredit("Knight Ayu");
            CreateCredit("Knight Marlowe T. Smythe");
            CreateCredit("Knight Аркадий Соловьёв");
            CreateCredit("Knight Tlvfox");
            CreateCredit("Knight Gordon Tillery");
            CreateCredit("Knight Quinn Donnelly");
            CreateCredit("Knight Hank Bassetti");
            CreateCredit("Knight Whitney R Spire");
            CreateCredit("Knight Lorenz \"Vega\" Hrubeš");
            CreateCredit("Knight Tadeusz Wronski");
            CreateCredit("Knight Declan Pellow");
            CreateCredit("Knight Amos ‘Could Be Fine’ Halberg");
            CreateCredit("Knight Kurt Fennimore");
            // This row is the bottom of the list. It must be fully past the view before the
            // overshoot in Update reaches its limit and the roll restarts.
            CreateCredit("Knight Jonas Altmann");
    }

    /// <summary>
    /// Text-only row. It does not touch bLeft, so it has no effect on the left/right alternation of
    /// picture rows.
    /// </summary>
    void CreateCredit(string text)
    {
        // Instantiate returns an Object, and the cast holds because the prefab is a GameObject.
        // The clone is placed at the origin with no rotation, before the list takes it.
        GameObject item = (GameObject)Instantiate(creditPrefab, Vector3.zero, Quaternion.identity);
        // If the prefab has no UIListItemContainer at its root, this is null and the next line
        // throws. The clone then stays in the scene without being added to the list.
        UIListItemContainer container = item.GetComponent<UIListItemContainer>();
        container.Text = text;
        // The text is set before AddItem, so the list is handed a finished row.
        scrollList.AddItem(item);
    }

    /// <summary>
    /// Picture row. The frame argument selects the frame shown in animation 0 of the prefab's
    /// PackedSprite. The prefab must contain both a SpriteText and a PackedSprite child, or the
    /// lookups below return null.
    /// </summary>
    void CreateCredit(string text, int frame)
    {
        // Same creation steps as the text-only overload, but with the picture prefab, so the clone
        // also carries the picture and text children looked up below.
        GameObject item = (GameObject)Instantiate(creditPrefabPicture, Vector3.zero, Quaternion.identity);
        UIListItemContainer container = item.GetComponent<UIListItemContainer>();
        container.Text = text;
        // GetComponentInChildren searches the root and then the children and returns the first
        // match. If the prefab holds several SpriteTexts, only that one is mirrored and
        // re-anchored.
        SpriteText spr = item.GetComponentInChildren<SpriteText>();
        // The same first-match rule applies here. Only the first PackedSprite found receives the
        // frame and the mirroring.
        PackedSprite img = item.GetComponentInChildren<PackedSprite>();
        // The animation is started first so that SetCurFrame has an animation whose frame it can
        // set.
        img.PlayAnim(0);
        img.SetCurFrame(frame);
        // Picture rows alternate sides. Every second one is mirrored, and the alternation counts
        // only picture rows, even across headers.
        if(bLeft)
        {
            // Translating by -2x moves the child from x to -x, mirroring it about the origin. For
            // example, x = 1.5 moves by -3 to -1.5.
            img.transform.Translate(Vector3.right * -img.transform.position.x * 2f);
            // The text is mirrored by the same formula as the picture, so the gap between them is
            // kept. For example, a picture at -2 and text at 1 become a picture at 2 and text at
            // -1.
            spr.transform.Translate(Vector3.right * -spr.transform.position.x * 2f);
            // Once the text is mirrored to the other side, it is anchored on its right so that it
            // grows away from the picture.
            spr.Anchor = SpriteText.Anchor_Pos.Lower_Right;
        }
        // The flip happens after every picture row, mirrored or not. That keeps the alternation
        // strictly by count of picture rows.
        bLeft = !bLeft;

        // The mirroring is done before the item is handed to the list, while the clone still sits
        // where Instantiate placed it.
        scrollList.AddItem(item);
    }

    /// <summary>
    /// Builds a section header from the same prefab as plain rows. It differs only by the leading
    /// newline and the larger character size set below, and it leaves bLeft alone, so headers do
    /// not break the picture alternation.
    /// </summary>
    void CreateHeader(string text)
    {
        GameObject item = (GameObject)Instantiate(creditPrefab, Vector3.zero, Quaternion.identity);
        UIListItemContainer container = item.GetComponent<UIListItemContainer>();
        // The leading newline adds a blank line above each header to separate sections.
        container.Text = "\n" + text;
        // The first SpriteText found in the clone's hierarchy is the one resized. If the prefab
        // has none, this is null and the next call throws before the header is added.
        SpriteText spr = item.GetComponentInChildren<SpriteText>();
        // Headers get character size 80 whatever the prefab sets. Plain rows built from the same
        // prefab keep the prefab's own size.
        spr.SetCharacterSize(80f);
        // The header is appended after resizing, so it takes its place in display order just
        // before the entries created by the following calls.
        scrollList.AddItem(item);
    }
}
