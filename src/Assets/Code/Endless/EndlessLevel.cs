using System.Collections.Generic;
using Assets.Code.Cars;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Endless
{
    /// <summary>
    /// Holds a world's level parts and starts a race on them: a regular level plays its own part,
    /// endless mode chains random parts ahead of the car for as long as it drives.
    /// </summary>
    public class EndlessLevel : MonoBehaviour
    {
        public static readonly LevelNumber ENDLESS_LVL = new LevelNumber(6);
        public static readonly LevelNumber PUZZLE_LEVEL = new LevelNumber(7);

        public enum GameMode
        {
            Normal, Endless, Puzzle
        }

        /// <summary>
        /// The part of each regular level, by level id.
        /// </summary>
        public LevelPart[] levels = new LevelPart[0];
        public LevelPart[] endlessParts = new LevelPart[0];
        public LevelPart puzzleLevel;

        public GameMode gameMode { get; private set; }
        public Vector3 playerStartPos { get; private set; }
        /// <summary>
        /// The part the car is driving on, in the chain of the parts of this race.
        /// </summary>
        public LinkedListNode<LevelPart> currentDriving { get; private set; }

        private readonly LinkedList<LevelPart> parts = new LinkedList<LevelPart>();
        private BaseCar car;

        public void startLevel(int levelId, BaseCar car) => start(GameMode.Normal, levels[levelId], car);

        public void startPuzzleLevel(BaseCar car) => start(GameMode.Puzzle, puzzleLevel, car);

        public void startEndless(BaseCar car) =>
            start(GameMode.Endless, Instantiate(endlessParts.random().get, transform), car);

        private void start(GameMode mode, LevelPart part, BaseCar car)
        {
            gameMode = mode;
            this.car = car;
            foreach (var p in levels) p.gameObject.SetActive(p == part);
            if (puzzleLevel) puzzleLevel.gameObject.SetActive(puzzleLevel == part);
            part.gameObject.SetActive(true);
            parts.Clear();
            currentDriving = parts.AddLast(part);
            var start = part.playerStartPos.position;
            playerStartPos = start;
            var body = car.body.transform;
            body.position = new Vector3(start.x, start.y, body.position.z);
        }

        /// <summary>
        /// Moves currentDriving on once the car passes the end of its part. In endless mode a new
        /// random part is joined at the end before the car gets there.
        /// </summary>
        public void FixedUpdate()
        {
            if (currentDriving == null || !car) return;
            if (gameMode == GameMode.Endless && currentDriving.Next == null)
            {
                var last = parts.Last.Value;
                var next = Instantiate(endlessParts.random().get, transform);
                next.transform.position += last.endPos.position - next.playerStartPos.position;
                parts.AddLast(next);
            }
            var carX = car.body.transform.position.x;
            if (currentDriving.Next != null && carX > currentDriving.Value.endPos.position.x)
                currentDriving = currentDriving.Next;
        }
    }
}
