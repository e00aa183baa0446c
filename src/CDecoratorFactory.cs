/*
 * A static registry that maps decorator names to types. It builds EntityDecorator instances by
 * reflection and checks which game modes a decorator type allows. AddDecorators merges new entries
 * into the registry, and UnloadDecorators empties it.
 */
using System;
using System.Collections.Generic;
using CoreEntity;

public static class CDecoratorFactory
{
	public static Dictionary<string, System.Type> DecoratorTypes = new Dictionary<string, Type>();
    public static void AddDecorators(Dictionary<string, System.Type> decorators)
    {

        foreach (var kvPair in decorators)
        {
            // The first type registered under a name is kept, and later types under the same name
            // are ignored without error.
            if (!DecoratorTypes.ContainsKey(kvPair.Key))
            {
                DecoratorTypes.Add(kvPair.Key, kvPair.Value);
            }
        }
    }

    public static void UnloadDecorators()
    {
        if (DecoratorTypes != null)
        {
            DecoratorTypes.Clear();
        }
    }

    public static EntityDecorator NewDecorator(string decoratorName, CoreEntity.CoreEntity entityToDecorate)
    {
        EntityDecorator newDecorator = null;

        System.Type decoratorType;
        if (DecoratorTypes.TryGetValue(decoratorName, out decoratorType))
        {
            object[] args = {entityToDecorate};
            // Needs a public constructor that takes one argument accepting the entity, or
            // CreateInstance throws; a type that is not an EntityDecorator fails the cast.
            newDecorator = (EntityDecorator) System.Activator.CreateInstance(decoratorType, args);
        }
        else
        {
            // An unknown name throws, and the message lists the whole registry.
            throw new Exception(string.Format("Trying to reference a decorator named '{0}' that is not in the DecoratorFactory. \n{1}", 
                decoratorName, UnityUtils.DictionaryToString(DecoratorTypes, "Dictionary")));
        }

        return newDecorator;
    }

    public static bool DecoratorAllowedInModes(string decoratorName, int modeFlags)
    {
        System.Type decoratorType;
        if (DecoratorTypes.TryGetValue(decoratorName, out decoratorType))
        {
            // With inherit set to false, only attributes declared directly on the type are
            // counted.
            object[] attribs = decoratorType.GetCustomAttributes(typeof(ValidGameModesAttribute), false);
            if (attribs.Length == 1)
            {
                ValidGameModesAttribute modeAttr = (ValidGameModesAttribute)attribs[0];
                // Every requested flag must be present. For example, ModeFlags 0b101 with
                // modeFlags 0b001 gives true, 0b011 gives false, and modeFlags 0 always gives
                // true.
                return ((modeAttr.ModeFlags & modeFlags) == modeFlags);
            }
            else if (attribs.Length == 0)
            {
                // A type with no attribute is allowed in every mode.
                return true;
            }
            else
            {
                throw new Exception(string.Format("'{0}' has more than one {1} attached. There most only be one.", decoratorType.Name, typeof(ValidGameModesAttribute).Name));
            }
        }
        else
        {
            throw new Exception(string.Format("Trying to reference a decorator named '{0}' that is not in the DecoratorFactory. \n{1}",
                decoratorName, UnityUtils.DictionaryToString(DecoratorTypes, "Dictionary")));
        }
    }
}
