/*
 * Maps lexicon entry keys to info box text keys through one public dictionary that the static
 * constructor fills. Keys take the form "category/group-item", such as "tiere/3-2", which yields
 * "IH_INFO_MOOSE". Each key appears once, across four categories and sixty entries in all. The map
 * only runs from lexicon key to text key, so finding a lexicon key from a text key means scanning
 * the values.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvovio;
using Evolution.IndianHunter.Components;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter.Misc
{
    public static class InfoToLexiconMapper
    {
        /// <summary>
        /// Assigned once, by the static constructor. Reading it with TryGetValue avoids
        /// KeyNotFoundException for a lexicon key that is not listed.
        /// </summary>
        public static Dictionary<string, string> LEXICONTOINFOBOXMAP;
        /// <summary>
        /// Runs once, before the class is first used. Because Add throws on a repeated key, a
        /// duplicate entry here would make type initialization fail and leave the class unusable.
        /// </summary>
        static InfoToLexiconMapper()
        {
            // The map is filled in a local and assigned at the end, so the public field never
            // holds a half-built map.
            Dictionary<string, string> infoMapping = new Dictionary<string, string>();
            // The lakota category has fourteen entries in groups 1 to 4; each group holds three or
            // four items.
            infoMapping.Add("lakota/1-1", "IH_LEVEL_01_SHOOTTARGET");
            infoMapping.Add("lakota/1-2", "IH_LEVEL_04_BISON_HUNT");
            infoMapping.Add("lakota/1-3", "IH_LEVEL_01_WAMBLEE");
            infoMapping.Add("lakota/1-4", "IH_LEVEL_11_KUNST_DER_TARNUNG");
            infoMapping.Add("lakota/2-1", "IH_LEVEL_11_DAS_LEBEN_DER_CROW");
            infoMapping.Add("lakota/2-2", "IH_LEVEL_08_DIE_CROW");
            infoMapping.Add("lakota/2-3", "IH_LEVEL_08_KRIEGE_DER_INDIANER");
            infoMapping.Add("lakota/2-4", "IH_LEVEL_09_WAFFEN_DER_INDIANER");
            infoMapping.Add("lakota/3-1", "IH_LEVEL_10_MUTPROBEN_UND_RITUALE");
            infoMapping.Add("lakota/3-2", "IH_LEVEL_10_TUGENDEN_DER_LAKOTA");
            infoMapping.Add("lakota/3-3", "IH_LEVEL_04_BISON_USAGE");
            infoMapping.Add("lakota/4-1", "IH_LEVEL_04_WHITE_BISON");
            infoMapping.Add("lakota/4-2", "IH_LEVEL_01_TIPI");
            infoMapping.Add("lakota/4-3", "IH_LEVEL_01_BONFIRE");

            // The tiere category has nineteen entries in groups 1 to 4, with up to five items per
            // group.
            infoMapping.Add("tiere/1-1", "IH_LEVEL_15_EAGLE");
            infoMapping.Add("tiere/1-2", "IH_INFO_HAWFINCH");
            infoMapping.Add("tiere/1-3", "IH_LEVEL_02_ROTSCHWANZFALKE");
            infoMapping.Add("tiere/1-4", "IH_INFO_SNOWYOWL");
            infoMapping.Add("tiere/1-5", "IH_INFO_WOODPECKER");
            infoMapping.Add("tiere/2-1", "IH_LEVEL_07_BIBER");
            infoMapping.Add("tiere/2-2", "IH_LEVEL_13_PRAERIEHUND");
            infoMapping.Add("tiere/2-3", "IH_INFO_PORCUPINE");
            infoMapping.Add("tiere/2-4", "IH_LEVEL_02_WASCHBAER");
            infoMapping.Add("tiere/3-1", "IH_LEVEL_04_THE_BISON");
            infoMapping.Add("tiere/3-2", "IH_INFO_MOOSE");
            infoMapping.Add("tiere/3-3", "IH_LEVEL_09_WAPITI");
            infoMapping.Add("tiere/3-4", "IH_LEVEL_10_KLAPPERSCHLANGE");
            infoMapping.Add("tiere/3-5", "IH_LEVEL_04_PFERD");
            infoMapping.Add("tiere/4-1", "IH_LEVEL_09_GRIZZLY");
            infoMapping.Add("tiere/4-2", "IH_INFO_COUGAR");
            infoMapping.Add("tiere/4-3", "IH_LEVEL_16_SCHWARZBAER");
            infoMapping.Add("tiere/4-4", "IH_LEVEL_08_INFOWOLF");
            infoMapping.Add("tiere/4-5", "IH_LEVEL_07_KOYOTE");

            // The landschaften category has nineteen entries spread over groups 1 to 6.
            infoMapping.Add("landschaften/1-1", "IH_LEVEL_04_BUFFALO_GRASS");
            infoMapping.Add("landschaften/1-2", "IH_LEVEL_04_BLUE_GRAMA");
            infoMapping.Add("landschaften/2-1", "IH_LEVEL_06_PURPLE_CONE_FLOWER");
            infoMapping.Add("landschaften/2-2", "IH_LEVEL_06_WILDE_ZWIEBEL");
            infoMapping.Add("landschaften/2-3", "IH_LEVEL_03_SASKATOON_BERRIES");
            infoMapping.Add("landschaften/3-1", "IH_LEVEL_05_TUMBLEWEED");
            infoMapping.Add("landschaften/3-2", "IH_LEVEL_02_CREEPING_JUNIPER");
            infoMapping.Add("landschaften/4-1", "IH_LEVEL_02_TRAMBLING_ASPEN");
            infoMapping.Add("landschaften/4-2", "IH_LEVEL_03_GRANNENKIEFER");
            infoMapping.Add("landschaften/4-3", "IH_LEVEL_06_HICKORY_TREE");
            infoMapping.Add("landschaften/4-4", "IH_LEVEL_11_EICHE");
            infoMapping.Add("landschaften/4-5", "IH_LEVEL_03_DOGWOOD");
            infoMapping.Add("landschaften/5-1", "IH_LEVEL_10_DOTTED_BLAZING_STAR");
            infoMapping.Add("landschaften/5-2", "IH_LEVEL_03_JIMSONWEED");
            infoMapping.Add("landschaften/5-3", "IH_LEVEL_03_WILDER_SALBEI");
            infoMapping.Add("landschaften/5-4", "IH_LEVEL_08_PURPLE_PRARIE_CLOVER");
            infoMapping.Add("landschaften/6-1", "IH_LEVEL_04_WIND");
            infoMapping.Add("landschaften/6-2", "IH_LEVEL_02_RIVER");
            infoMapping.Add("landschaften/6-3", "IH_LEVEL_02_PRAERIE_STONE");

            // The waffen category has two groups of four. The second group points at IH_LEXICON_
            // keys rather than IH_INFO_ or IH_LEVEL_ keys.
            infoMapping.Add("waffen/1-1", "IH_INFO_SPEAR");
            infoMapping.Add("waffen/1-2", "IH_INFO_ARROWS");
            infoMapping.Add("waffen/1-3", "IH_INFO_BOW");
            infoMapping.Add("waffen/1-4", "IH_INFO_TOMAHAWK");
            infoMapping.Add("waffen/2-1", "IH_LEXICON_SENSES");
            infoMapping.Add("waffen/2-2", "IH_LEXICON_HITZONES");
            infoMapping.Add("waffen/2-3", "IH_LEXICON_WIND");
            infoMapping.Add("waffen/2-4", "IH_LEXICON_SPIRIT_ANIMAL");
            // Publishing the completed map makes every entry above visible to callers at once.
            LEXICONTOINFOBOXMAP = infoMapping;
        }
    }
}
