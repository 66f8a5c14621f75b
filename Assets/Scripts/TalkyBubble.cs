/*
 * Runs a speech bubble that pops in at a screen edge with a random insult, throws a bottle after a
 * delay, then shrinks away and hands itself back to GameManager. ManualEnable places the bubble,
 * fills its text, starts the grow tween and the SpawnItem coroutine, and sets bManuallyEnabled
 * last. From then on, Update pins the bubble to the nearer screen edge every frame. PopulateText
 * picks one phrase and shrinks the font until every word fits the width and the text fits in three
 * lines.
 */
using UnityEngine;
using System.Collections;

public class TalkyBubble : MonoBehaviour
{
	/// <summary>
	/// Seconds from ManualEnable until the bottle is thrown.
	/// </summary>
	public float itemSpawnDelay = 0;
	/// <summary>
	/// Seconds from ManualEnable until the shrink-out starts, because SpawnItem waits lifetime
	/// minus itemSpawnDelay after the throw; for example, 1 and 3 give a throw at 1 s and a shrink
	/// at 3 s.
	/// </summary>
	public float lifetime = 0;

	private SpriteText spriteText;
	private AutoSpriteBase sprite;
	/// <summary>
	/// Full-size scale that ManualEnable tweens towards; Update divides the current x scale by it
	/// to measure how far the pop-in has grown.
	/// </summary>
	private Vector3 goalScale;
	
	public bool bManuallyEnabled = false;
	
	/// <summary>
	/// Caches the sprite on this object and the first SpriteText among its children, which
	/// ManualEnable, PopulateText and Update all use.
	/// </summary>
	void Awake()
	{
		sprite = GetComponent<AutoSpriteBase>();
		spriteText = GetComponentInChildren<SpriteText>();
	}
	
	public void ManualEnable(float direction, float y)
	{
		// x is spawnBound times direction, and its sign picks the side both here and in Update; y
		// is offset by the given y plus fixed amounts.
		transform.position = new Vector3((GameManager.Inst.spawnBound * direction), -249.22f + y - 15, transform.position.z);

		PopulateText();
	
		// Half of cameraScaledFromStart, so the bubble's size follows the camera's scaling.
		float cScale = CameraManager.Instance.cameraScaledFromStart / 2;
		
		if(transform.position.x < 0)
		{
			goalScale = new Vector3(cScale, cScale, 1);
			spriteText.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			// On the right, the bubble is mirrored by a negative x scale; the text gets -1 on its
			// own x scale so the two flips cancel and it still reads forwards.
			goalScale = new Vector3(-cScale, cScale, 1);
			spriteText.transform.localScale = new Vector3(-1, 1, 1);
		}
		
		// Starts almost invisible and grows to goalScale over half a second.
		transform.localScale = Vector3.one * 0.001f;
		iTween.ScaleTo(gameObject, goalScale, 0.5f);
	
		StartCoroutine(SpawnItem());
		
		// Set only after position and goalScale exist, because Update does nothing until this is
		// true.
		bManuallyEnabled = true;
	}
	
	void Update()
	{
		if (!bManuallyEnabled)
		{
			return;
		}
	
		// Aspect ratio times orthographicSize is half the visible width in world units, so the
		// bubble sits on that edge, pulled inward by a quarter of sprite.width times camera scale
		// times the growth ratio; e.g. width 200, scale 2, fully grown gives 100 units in from the
		// right edge.
		if(transform.position.x > 0)
		{
			transform.position = new Vector3((((float)Screen.width/(float)Screen.height) * Camera.main.orthographicSize) - (sprite.width * (transform.localScale.x / goalScale.x))*CameraManager.Instance.cameraScaledFromStart/2/2, transform.position.y, transform.position.z);
		}
		else
		{
			transform.position = new Vector3((((float)Screen.width/(float)Screen.height) * -Camera.main.orthographicSize) + (sprite.width * (transform.localScale.x / goalScale.x))*CameraManager.Instance.cameraScaledFromStart/2/2, transform.position.y, transform.position.z);
		}
	}
	
	/// <summary>
	/// Throws the bottle from the bubble's position, waits out the rest of the lifetime, shrinks to
	/// zero over one second, waits that second plus one frame, then returns the bubble to
	/// GameManager.
	/// </summary>
	public IEnumerator SpawnItem()
	{
		yield return new WaitForSeconds(itemSpawnDelay);
		
		GameManager.Inst.ThrowBottle(transform.position);

		yield return new WaitForSeconds(lifetime - itemSpawnDelay);
		
		iTween.ScaleTo(gameObject, Vector3.zero, 1.0f);
		
		yield return new WaitForSeconds(1.0f);
		yield return null;
		GameManager.Inst.DeactivateTalkyBubble(this);
	}
	
	public void PopulateText()
	{

		// Integer Random.Range excludes its maximum, so the roll is 0 to 68 and always matches one
		// of the cases.
		switch (UnityEngine.Random.Range(0, 69))
		{
		
		case 0:			
			spriteText.Text = "Your mother was a horse!";
			break;
		case 1:			
			spriteText.Text = "How dare you!";
			break;
		case 2:			
			spriteText.Text = "Have at thee!";
			break;
		case 3:			
			spriteText.Text = "Take this!";
			break;
		case 4:			
			spriteText.Text = "Look out!";
			break;
		case 5:			
			spriteText.Text = "Eat glass!";
			break;
		case 6:			
			spriteText.Text = "You neerdowell!";
			break;
		case 7:			
			spriteText.Text = "For the Queen!";
			break;
		case 8:			
			spriteText.Text = "For country!";
			break;
		case 9:			
			spriteText.Text = "For my family's honor!";
			break;
		
		case 10:			
			spriteText.Text = "Good show!";
			break;
		case 11:			
			spriteText.Text = "Bully!";
			break;
		case 12:			
			spriteText.Text = "You cad!";
			break;
		case 13:			
			spriteText.Text = "Well, I never!";
			break;
		case 14:			
			spriteText.Text = "You are a dollymop!";
			break;
		
		case 15:			
			spriteText.Text = "You foppish fool!";
			break;
		case 16:			
			spriteText.Text = "Dim witted louse!";
			break;
		case 17:			
			spriteText.Text = "Uncouth ladybird!";
			break;
		case 18:			
			spriteText.Text = "Ditch digging deviant!";
			break;
		case 19:			
			spriteText.Text = "You lush guzzling glock!";
			break;
		
		case 20:			
			spriteText.Text = "Your family tree is a shrub!";
			break;
		case 21:			
			spriteText.Text = "You're lying like a rug!";
			break;
		case 22:			
			spriteText.Text = "Good day sir, and good bye!";
			break;
		case 23:			
			spriteText.Text = "Are you truly so simple?";
			break;
		case 24:			
			spriteText.Text = "Socially inept dullard!";
			break;
		
		case 25:			
			spriteText.Text = "Beetle browed bastardly gullion!";
			break;
		case 26:			
			spriteText.Text = "Shut your bone box!";
			break;
		case 27:			
			spriteText.Text = "You sir, are a mountebank!";
			break;
		case 28:			
			spriteText.Text = "Bounder!";
			break;
		case 29:			
			spriteText.Text = "Balderdash!";
			break;
		
		case 30:			
			spriteText.Text = "Quackery!";
			break;
		case 31:			
			spriteText.Text = "Rank bad hat!";
			break;
		case 32:			
			spriteText.Text = "You buffoon!";
			break;
		case 33:			
			spriteText.Text = "What utter Tommy-rot!";
			break;
		case 34:			
			spriteText.Text = "Your mother smells of elderberry!";
			break;
		
		case 35:			
			spriteText.Text = "You're nothing but a popinjay!";
			break;
		case 36:			
			spriteText.Text = "Cadswallop!";
			break;
		case 37:			
			spriteText.Text = "You're a disease on society!";
			break;
		case 38:			
			spriteText.Text = "Muddy mettled rascal!";
			break;
		case 39:			
			spriteText.Text = "You are a fishmoger!";
			break;
		
		case 40:			
			spriteText.Text = "Loose moralled gentlemen!";
			break;
		case 41:			
			spriteText.Text = "Imbecile!";
			break;
		case 42:			
			spriteText.Text = "I disagree!";
			break;
		case 43:			
			spriteText.Text = "Your mouth spews un-truths!";
			break;
		case 44:			
			spriteText.Text = "You're a boot-scraping!";
			break;
		
		case 45:			
			spriteText.Text = "Your family was a whore!";
			break;
		case 46:			
			spriteText.Text = "You lobcock!";
			break;
		case 47:			
			spriteText.Text = "I bid you farewell, from life!";
			break;
		case 48:			
			spriteText.Text = "What utter poppycock!";
			break;
		case 49:			
			spriteText.Text = "Tea-Tottler!";
			break;
		
		case 50:			
			spriteText.Text = "Your sister is a strumpet!";
			break;
		case 51:			
			spriteText.Text = "Damn your eyes!";
			break;
		case 52:			
			spriteText.Text = "Biter!";
			break;
		case 53:			
			spriteText.Text = "Drunkard!";
			break;
		case 54:			
			spriteText.Text = "Nothing but a hooligan!";
			break;
		
		case 55:			
			spriteText.Text = "You're a swine in a suit!";
			break;
		case 56:			
			spriteText.Text = "You neanderthal!";
			break;
		case 57:			
			spriteText.Text = "Gutternsnipe";
			break;
		case 58:			
			spriteText.Text = "Your mother is of negotiable affection!";
			break;
		case 59:			
			spriteText.Text = "I find you nothing more than a cad!";
			break;

		case 60:			
			spriteText.Text = "Pissant!";
			break;
		case 61:			
			spriteText.Text = "You are a drunk!";
			break;
		case 62:			
			spriteText.Text = "You're thick as pig shite!";
			break;
		case 63:			
			spriteText.Text = "What the deuce?";
			break;
		case 64:			
			spriteText.Text = "I warn you!";
			break;
		
		case 65:			
			spriteText.Text = "Lest I give you a cauliflower ear!";
			break;
		case 66:			
			spriteText.Text = "Beef-witted applejohn!";
			break;
		case 67:			
			spriteText.Text = "Were you birthed in a belltower?";
			break;
		case 68:			
			spriteText.Text = "Ungentlemanly fellow!";
			break;
		
		default :
			break;
		}

		// Size restarts at 32 on every call because the loops below only ever shrink it.
		spriteText.SetCharacterSize(32);
		
		string whatsLeft = spriteText.Text;
		string currentWord = string.Empty;
		
		System.Collections.Generic.List <string> words = new System.Collections.Generic.List<string>();
		
		// Splits on single spaces and stops with one character left, which is appended afterwards;
		// "Take this!" gives "Take" and "this!", and "Bully!" gives just "Bully!".
		while(whatsLeft.Length > 1)
		{
			if (whatsLeft[0].ToString() != " ")
			{
				currentWord += whatsLeft[0];
			}
			else
			{
				words.Add(currentWord);
				currentWord = string.Empty;
			}
			
			whatsLeft = whatsLeft.Substring(1);
		}	
		
		currentWord += whatsLeft[0];
		words.Add(currentWord);

		// Words are fitted first, shrinking by 2 until none is wider than maxWidth, and only then
		// is the size cut further until the wrapped text takes at most three lines.
		foreach(string word in words)
		{	
			while (spriteText.GetWidth(word) > spriteText.maxWidth)
			{
				spriteText.SetCharacterSize(spriteText.characterSize - 2);
			}
		}
		
		while (spriteText.GetDisplayLineCount() > 3)
		{
			spriteText.SetCharacterSize(spriteText.characterSize - 2);
		}
	}
}
