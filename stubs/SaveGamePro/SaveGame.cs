// Stand-in for BayatGames.SaveGamePro.SaveGame (Save Game Pro plug-in): one JSON file per identifier under Application.persistentDataPath, public fields only (as Unity serializes).
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public static class SaveGame
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        /// <summary>Identifiers are relative paths such as "Default/G_Next_SpawnPoint.save"; missing folders are made.</summary>
        public static void Save<T>(string identifier, T value)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Type type = value == null ? typeof(T) : value.GetType();
            File.WriteAllText(path, JsonSerializer.Serialize(value, type, options));
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            return Exists(identifier) ? (T)Read(identifier, typeof(T)) : defaultValue;
        }

        /// <summary>A missing identifier gives the type's default value.</summary>
        public static object Load(string identifier, Type type)
        {
            if (Exists(identifier))
            {
                return Read(identifier, type);
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Sets the object's public fields that the saved value has; nothing happens for a missing identifier.</summary>
        public static void LoadInto(string identifier, object value)
        {
            if (!Exists(identifier))
            {
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(PathOf(identifier))))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    return;
                }
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    FieldInfo field = value.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null && !field.IsInitOnly)
                    {
                        field.SetValue(value, property.Value.Deserialize(field.FieldType, options));
                    }
                }
            }
        }

        public static bool Exists(string identifier)
        {
            return File.Exists(PathOf(identifier));
        }

        /// <summary>Deletes the identifier's file, or its whole folder when it names a folder (a slot such as "Default").</summary>
        public static void Delete(string identifier)
        {
            string path = PathOf(identifier);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            else if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        private static object Read(string identifier, Type type)
        {
            return JsonSerializer.Deserialize(File.ReadAllText(PathOf(identifier)), type, options);
        }

        private static string PathOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }

        /// <summary>Objects keep only their public fields, so properties such as Vector3.normalized are left out.</summary>
        private static void FieldsOnly(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                if (!(typeInfo.Properties[i].AttributeProvider is FieldInfo))
                {
                    typeInfo.Properties.RemoveAt(i);
                }
            }
        }
    }
}
