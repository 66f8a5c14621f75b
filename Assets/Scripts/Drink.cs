/*
 * A drink that gives a hat to the gentleman it lands on. Trigger contacts with gentlemen collect
 * during the physics steps. LateUpdate then gives one hat to the one nearest in x and clears the
 * list. Contacts also advance the tutorial. When the drink leaves the screen, the beer spawn is
 * reset and the drink deactivates.
 */
using UnityEngine;
using System.Collections.Generic;

public class Drink : MonoBehaviour
{
    public float restingY;
    public float transitionHeight;

    List<GameObject> gents;

    void Awake()
    {
        ParticleSystem[] sys = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem x in sys)
        {
            x.maxParticles = 100;
        }
    }

    void OnEnable()
    {
        // The list is rebuilt on each enable, so a reused drink starts with no contacts.
        gents = new List<GameObject>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.parent.GetComponent<Gentlemen>() != null)
        {
            // The same collider can be added on several steps. The list is cleared in LateUpdate,
            // so each frame gives at most one hat.
            gents.Add(other.gameObject);
            if (TutorialManager.tutorialState == 3)
            {
                TutorialManager.Step();
            }
            // A message state of 1 means the hint is showing. It is hidden once, and then state 2
            // marks it as done.
            if (TutorialManager.Instance.bFancyGotBeerMsg == 1)
            {
                TutorialManager.Instance.HideText();
                TutorialManager.Instance.RemoveArrow();
            }
            TutorialManager.Instance.bFancyGotBeerMsg = 2;
        }
    }

    void LateUpdate()
    {
        if (gents.Count > 0)
        {
            // find the min
            float min = 999;
            GameObject closest = null;
            foreach (GameObject x in gents)
            {
                // Compares x distance only. For a drink at x 0 with gentlemen at -1.5 and 2, the
                // one at -1.5 wins. On a tie, the strict less-than keeps the one found first.
                if (Mathf.Abs(transform.position.x - x.transform.position.x) < min)
                {
                    closest = x;
                    min = Mathf.Abs(transform.position.x - x.transform.position.x);
                }
            }
            closest.transform.parent.GetComponent<Gentlemen>().AddHat();
            gents.Clear();
        }
    }

    void OnBecameInvisible()
    {
        GameManager.Inst.SetLastBeerSpawn(0);
        this.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        iTween.Stop(gameObject);
    }
}
