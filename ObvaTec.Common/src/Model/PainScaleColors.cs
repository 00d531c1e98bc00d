/*
 * Maps a pain score from 1 to 10 onto an opaque colour that runs from pure green through yellow to
 * pure red. The ten colours are built once in the constructor, and GetPainColor picks one with a
 * switch.
 */
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Model
{
    public class PainScaleColors
    {
        private readonly MvxColor _levelOne;
        private readonly MvxColor _levelTwo;
        private readonly MvxColor _levelThree;
        private readonly MvxColor _levelFour;
        private readonly MvxColor _levelFive;
        private readonly MvxColor _levelSix;
        private readonly MvxColor _levelSeven;
        private readonly MvxColor _levelEight;
        private readonly MvxColor _levelNine;
        private readonly MvxColor _levelTen;

        /// <summary>
        /// Arguments are red, green, blue and alpha. Red climbs 0, 50, 100, 150, 200 and then 255
        /// while green holds at 255. From level 7, green falls 200, 150, 100 and then 0 while red
        /// stays at 255, and blue is 0 throughout.
        /// </summary>
        public PainScaleColors()
        {
            _levelOne   = new MvxColor(0, 255, 0,   255);
            _levelTwo   = new MvxColor(50, 255, 0,  255);
            _levelThree = new MvxColor( 100, 255, 0,255);
            _levelFour  = new MvxColor( 150, 255, 0,255);
            _levelFive  = new MvxColor(200, 255, 0, 255);
            _levelSix   = new MvxColor(255, 255, 0, 255);
            _levelSeven = new MvxColor(255, 200, 0, 255);
            _levelEight = new MvxColor( 255, 150, 0,255);
            _levelNine  = new MvxColor( 255, 100, 0,255);
            _levelTen   = new MvxColor( 255, 0, 0,  255);
        }

        /// <summary>
        /// Example: 6 returns (255, 255, 0), which is yellow. Any value outside 1 to 10, such as 0,
        /// 11 or a negative number, falls to the default branch and gets a new MvxColor(0) instead
        /// of a stored level.
        /// </summary>
        public MvxColor GetPainColor(int value)
        {
            switch (value)
            {
                case 1:
                    return _levelOne;
                case 2:
                    return _levelTwo;
                case 3:
                    return _levelThree;
                case 4:
                    return _levelFour;
                case 5:
                    return _levelFive;
                case 6:
                    return _levelSix;
                case 7:
                    return _levelSeven;
                case 8:
                    return _levelEight;
                case 9:
                    return _levelNine;
                case 10:
                    return _levelTen;
                default:
                    return new MvxColor(0);
            }
        }
    }
    
}
