/*
 * Keeps three profile slots in memory, each backed by a binary file, and tracks which one is
 * active. Initialize loads whichever slot files exist, and SetActiveProfile rebuilds the session
 * data from a profile. SaveActiveProfile copies the session back into that profile and writes it
 * to its file. Loading reads through a binder that limits which types a file may name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace BelowTheStone
{
    public static class ProfileManager
    {
        static PlayerProfile[] profiles = new PlayerProfile[3];
        static PlayerProfile active = null;

        public static PlayerProfile GetPlayerProfile(int index)
        {
            // Out-of-range indices and slots with no loaded or created profile both give null.
            if (index < 0 || index >= profiles.Length)
                return null;

            return profiles[index];
        }

        public static PlayerProfile ActiveProfile 
        {
            get { return active; }
        }

        public static void Initialize()
        {
            for (int i = 0; i < 3; i++)
            {
                string path = GetProfilePath(i);

                if (File.Exists(path))
                    profiles[i] = LoadProfile(path);
            }
        }

        public static string GetProfilePath(int index)
        {
            // Slots are 1-based on disk: index 0 maps to Profile1.dat in the Profiles folder.
            string name = GameDefines.ProfileName + (index + 1).ToString() + ".dat";
            return GameDefines.PathProfiles + "/" + name;
        }

        public static void SetActiveProfile(PlayerProfile profile)
        {
            active = profile;
            Game.SessionData.Clear();
            Game.SessionData.LoadDataFromPlayerProfile(profile);
        }

        public static PlayerProfile LoadProfile(string path)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new ProfileBinder();
            FileStream file = File.Open(path, FileMode.Open);
            
            PlayerProfile profile;
            try
            {
                // A type rejected by the binder throws from here; the finally still closes the
                // file and the exception reaches the caller.
                profile = (PlayerProfile)formatter.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            Debug.Log("Profile loaded!");
            return profile;
        }

        public static void SaveActiveProfile() 
        {
            if (active == null)
                return;

            int index = ProfileIndex(active);
            // Nothing is written when no profile is active or it sits in no slot.
            if (index < 0)
                return;

            SaveProfile(index, false);
        }

        static int ProfileIndex(PlayerProfile profile) 
        {
            if (profile == null)
                return -1;

            for (int i = 0; i < profiles.Length; i++) 
			{
                if (profiles[i] == active)
                    return i;
            }

            return -1;
        }

        static void SaveProfile(int index, bool empty)
        {
            if (profiles[index] == null)
                return;

			PlayerProfile profile = profiles[index];
            string path = GetProfilePath(index);

            // Empty saves skip copying from the session, so a freshly created profile is written
            // exactly as constructed.
            if (!empty)
			{
                profile.FromSessionData(Game.SessionData);
            }

            BinaryFormatter formatter = new BinaryFormatter();
            // File.Create overwrites any existing file at the slot path.
            FileStream file = File.Create(path);

            try
            {
                formatter.Serialize(file, profile);

                Debug.Log("Profile saved!");
            }
            finally
            {
                file.Close();
            }
        }

        public static void CreateEmptyProfile(int index)
        {
            profiles[index] = new PlayerProfile();
            // A new slot gets the default name and is written to disk at once, so Initialize will
            // find it on the next run.
            profiles[index].SetCharacterName("Dwarf");

            SaveProfile(index, empty: true);
        }

        // A profile file may only name the profile's own records and the lists that hold them.
        class ProfileBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // A List<T> is checked by its element type, so lists of allowed records pass too.
                Type record = type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
                // Allows only PlayerProfile itself and types nested inside SaveData; names that
                // fail to resolve come back null and are rejected as well.
                if (record != null && (record == typeof(PlayerProfile) || record.DeclaringType == typeof(SaveData)))
                    return type;
                throw new SerializationException("A profile cannot hold " + typeName);
            }
        }

        public static void DeleteProfile(int index)
        {
            // File.Delete does not throw when the file is already missing.
            File.Delete(GetProfilePath(index));
            profiles[index] = null;
        }
    }
}
