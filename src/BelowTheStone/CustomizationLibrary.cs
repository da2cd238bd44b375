/*
 * Asset that holds the selectable hair, beard and body parts plus the hair color definitions, and
 * looks them up either by list position or by ID string. Index lookups clamp out-of-range
 * positions to the list ends. ID lookups return the first entry whose ID matches, or null when
 * none does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone 
{
    /// <summary>
    /// Library of visual character parts and hair colors.
    /// </summary>
    public class CustomizationLibrary : ScriptableObject
    {
        [System.Serializable]
        public class ColorDefinition 
        {
            public string ID = "";
            public string DisplayName = "";
            public Material material;
            public Material materialSprite;
            public Color previewColor;
        }

        public List<CustomizationPart> hair;
        public List<CustomizationPart> beard;
        public List<CustomizationPart> body;

        public List<ColorDefinition> hairColor;

        public CustomizationPart GetHair(string id)
        {
            return Find(id, ref hair);
        }
        
        public CustomizationPart GetHair(int index) 
        {
            // With five hair entries an index of 7 yields entry 4 and -1 yields entry 0; an empty
            // list still throws, since the clamp then returns -1.
            index = Mathf.Clamp(index, 0, hair.Count - 1);
            return hair[index];
        }

        public CustomizationPart GetBeard(string id)
        {
            return Find(id, ref beard);
        }
        
        public CustomizationPart GetBeard(int index) 
        {
            index = Mathf.Clamp(index, 0, beard.Count - 1);
            return beard[index];
        }

        public CustomizationPart GetBody(int index) 
        {
            index = Mathf.Clamp(index, 0, body.Count - 1);
            return body[index];
        }

        public CustomizationPart GetBody(string id)
        {
            return Find(id, ref body);
        }

        public ColorDefinition GetColor(int index) 
        {
            index = Mathf.Clamp(index, 0, hairColor.Count - 1);
            return hairColor[index];
        }

        public ColorDefinition GetColor(string ID) 
        {
            foreach (var c in hairColor)
            {
                if (c.ID == ID)
                    return c;
            }

            return null;
        }
        
        /// <summary>
        /// Linear scan shared by the part lookups; the list is only read, and a duplicated ID
        /// always resolves to its earliest entry.
        /// </summary>
        private CustomizationPart Find(string id, ref List<CustomizationPart> list)
        {
            foreach (var i in list)
            {
                if (i.ID == id)
                    return i;
            }

            return null;
        }
    }
}
