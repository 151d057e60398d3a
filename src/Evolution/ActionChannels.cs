/*
 * String constants naming action channels; each constant's value is exactly its own name. Code
 * that passes or compares these strings depends on that exact spelling and case.
 */
namespace Evolution
{
    public static class ActionChannels
    {
        public const string DEFAULT = "DEFAULT";
        public const string DEBUG = "DEBUG";
        public const string PLAYER = "PLAYER";
        public const string QUESTS = "QUESTS";
        public const string TRIGGERS = "TRIGGERS";
        public const string PARTICLES = "PARTICLES";
        public const string MISC = "MISC";
        public const string TIMER = "TIMER";
        public const string NOISE = "NOISE";
        public const string TRIGGERCOMPONENTS = "TRIGGERCOMPONENTS";
        public const string GAMEOBJECTS = "GAMEOBJECTS";
        public const string PAUSE = "PAUSE";
        public const string GUIINVISIBLE = "GUIINVISIBLE";
        public const string TUTORIAL = "TUTORIAL";
        public const string CAMERA = "CAMERA";
        public const string LEXICON = "LEXICON";
        public const string HARVEST = "HARVEST"; 
    }
}
