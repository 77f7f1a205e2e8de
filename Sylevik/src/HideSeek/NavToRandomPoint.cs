/*
 * Sends the agent to a random registered NavPoint, optionally limited to points whose hide
 * difficulty lies within difficultyPrecision of difficulty. Start runs this once if playOnStart is
 * set. Subclasses react to the chosen point through OnNavPointChosen.
 */
using UnityEngine;

namespace HideSeek
{
    public class NavToRandomPoint : MonoBehaviour
    {
        public bool useDifficulty;
        public float difficulty;
        public float difficultyPrecision = .1f;
        public bool playOnStart = true;

        NavMeshAgent agent;

        void OnEnable()
        {
            agent = GetComponent<NavMeshAgent>();
        }

        void Start()
        {
            if (playOnStart)
            {
                Randomize();
            }
        }

        public void Randomize()
        {
            // With no registered points nothing happens, and OnNavPointChosen is not called.
            if (NavPoint.all.Count > 0)
            {
                var point = NavPoint.all[Random.Range(0, NavPoint.all.Count)];

                // The band includes its ends, so a point exactly at difficulty plus precision
                // counts as inside.
                System.Predicate<NavPoint> outOfBand = p =>
                    p.hideDifficulty < difficulty - difficultyPrecision ||
                    p.hideDifficulty > difficulty + difficultyPrecision;

                // Checking first that some point lies in the band keeps the retry loop from
                // spinning forever.
                if (useDifficulty && !NavPoint.all.TrueForAll(outOfBand))
                {
                    // Keeps drawing until the difficulty lies within the band; with difficulty 0.5
                    // and precision 0.1 it accepts 0.4 to 0.6. With no point in the band, the
                    // first draw stands.
                    while (outOfBand(point))
                        {
                        point = NavPoint.all[Random.Range(0, NavPoint.all.Count)];
                        }
                }

                // The agent comes from OnEnable, which runs before Start.
                agent.SetDestination(point.position);

                OnNavPointChosen(point);
            }
        }

        /// <summary>
        /// Empty hook, called after the agent has its destination.
        /// </summary>
        protected virtual void OnNavPointChosen(NavPoint point)
        {

        }
    }
}
