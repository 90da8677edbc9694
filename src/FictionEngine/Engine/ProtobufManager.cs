/*
 * Registers every protobuf contract type found in the loaded assemblies with the default runtime
 * model, together with its direct contract subclasses. This lets fields declared with a base type
 * hold derived instances when serialized. Init scans only once per process, and later calls return
 * at once. Assemblies whose types can't all be loaded are logged and skipped.
 */
using ProtoBuf.Meta;
using System;
using System.Reflection;
using UnityEngine;
using Helper.Utilities;

namespace FictionEngine.Engine
{
    public static class ProtobufManager
    {
        private static bool s_initialized = false;


        public static void Init()
        {
            if (s_initialized)
            {
                return;
            }

            // The flag is set before scanning, so a repeated call returns early.
            s_initialized = true;

            RuntimeTypeModel model = RuntimeTypeModel.Default;

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                Type[] types = null;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    Debug.LogWarning(e.Message);
                    continue;
                }
                foreach (var type in types)
                {
                    object[] atts = type.GetCustomAttributes(false);
                    foreach (object att in atts)
                    {
                        if (att is ProtoBuf.ProtoContractAttribute)
                        {
                            Type[] subTypes = AppUtility.GetAllSubClassOf(type);
                            // Adds the type with default behaviour, so its ProtoMember attributes
                            // are applied.
                            var metaType = model.Add(type, true);
                            int count = 0;
                            for (int i = 0; i < subTypes.Length; i++)
                            {
                                // Only direct subclasses are added here. Deeper ones are
                                // registered when their own base type is visited.
                                if (subTypes[i].BaseType != type)
                                {
                                    continue;
                                }
                                object[] subAtts = subTypes[i].GetCustomAttributes(false);
                                foreach (object subAtt in subAtts)
                                {
                                    if (subAtt is ProtoBuf.ProtoContractAttribute)
                                    {
                                        // Subtype numbers start at 100 and follow the order of the
                                        // subclass array, so the third direct contract subclass
                                        // gets 102. Changing that order changes the numbers
                                        // written into serialized data.
                                        metaType.AddSubType(100 + count, subTypes[i]);
                                        count += 1;
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
