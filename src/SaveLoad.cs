/*
 * Saves Save.current to a binary file named save.bry under Application.persistentDataPath and
 * loads it back into Save.current. LoadData creates a fresh Save when no file exists, so callers
 * get a usable Save.current after it returns unless reading the file throws. Loading passes every
 * type named in the stream through SaveBinder, which resolves the type and throws
 * SerializationException for anything IsAllowed refuses.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// THIS SCRIPT IS FOR SAVING & LOADING PLAYER PROGRESS

public static class SaveLoad
{
    public static void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any earlier save, so each call keeps only the latest state.
        FileStream stream = File.Create(Application.persistentDataPath + "/save.bry");
        bf.Serialize(stream, Save.current);
        stream.Close();
        Debug.Log("DATA SAVED");
    }

    public static void LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/save.bry"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveBinder();
            using FileStream stream = File.Open(Application.persistentDataPath + "/save.bry", FileMode.Open);
            // If the binder rejects a type, Deserialize throws before this assignment, and
            // Save.current keeps its previous value.
            Save.current = (Save)bf.Deserialize(stream);
            stream.Close();
            Debug.Log("DATA LOADED");
        }
        else
        {
            Save.current = new Save();
            Debug.Log("DATA NOT FOUND! NEW DATA CREATED!");
        }
    }

    // Only lets the save file's own data types be created while loading.
    private sealed class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolvable name gives null here and falls through to the exception.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsAllowed(type))
            {
                return type;
            }
            throw new SerializationException("Type not allowed in save data: " + typeName);
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                // Arrays are judged by their element type, so int[][] recurses twice and ends at
                // int.
                return IsAllowed(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                // Generic types pass only if defined in the core library's
                // System.Collections.Generic, such as List<int> or Dictionary<string, bool>, and
                // then only if each type argument passes too.
                if (definition.Assembly != typeof(object).Assembly || definition.Namespace != "System.Collections.Generic")
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }

            // Primitives, enums, string, decimal, DateTime and any type from the assembly that
            // holds Save are accepted.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type.Assembly == typeof(Save).Assembly;
        }
    }
}
