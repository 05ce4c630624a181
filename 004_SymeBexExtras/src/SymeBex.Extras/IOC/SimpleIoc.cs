/*
 * Keeps factories by key for each registered type, along with the instances they made, all guarded
 * by one lock on the factory table. GetInstance maps the requested type to a registered one, then
 * returns the instance cached for the key or runs the factory and caches the result. Type
 * registrations build through CreateInstance, which resolves constructor parameters through
 * GetInstance, so dependencies are created on first use. Registering again or unregistering drops
 * cached instances, so the next request builds a new one.
 */
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SymeBex.Extras.IOC
{
    /// <summary>
    /// A container of services: one instance per type and key, made by the factory registered for them
    /// and kept until it is unregistered. A type asked for that is not registered is served by the first
    /// registered type that is one (ISettingsService by the registered SubCXDoc).
    /// </summary>
    public class SimpleIoc : ISimpleIoc
    {
        /// <summary>
        /// Maps a registered type to its keys and their factories; the empty key holds the
        /// registration that has no key.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Func<object>>> factories = new Dictionary<Type, Dictionary<string, Func<object>>>();
        /// <summary>
        /// Instances already made, stored by the same type and key; an entry here is what
        /// GetInstance returns on later calls.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, object>> instances = new Dictionary<Type, Dictionary<string, object>>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public bool ContainsCreated<TClass>() => instances.TryGetValue(typeof(TClass), out var created) && created.Count > 0;

        public bool ContainsCreated<TClass>(string key) => instances.TryGetValue(typeof(TClass), out var created) && created.ContainsKey(key);

        public bool IsRegistered<T>() => Registered(typeof(T)) != null;

        /// <summary>
        /// The key is looked up on the resolved type, so a request by interface checks the keys of
        /// the class that serves it.
        /// </summary>
        public bool IsRegistered<T>(string key) => Registered(typeof(T)) is Type type && factories[type].ContainsKey(key);

        public void Register<TInterface, TClass>() where TInterface : class where TClass : class
            => Register<TInterface, TClass>(false);

        public void Register<TInterface, TClass>(bool createInstanceImmediately) where TInterface : class where TClass : class
            => Register(typeof(TInterface), string.Empty, () => CreateInstance(typeof(TClass)), createInstanceImmediately);

        public void Register<TClass>() where TClass : class
            => Register<TClass>(false);

        public void Register<TClass>(bool createInstanceImmediately) where TClass : class
            => Register<TClass, TClass>(createInstanceImmediately);

        public void Register<TClass>(Func<TClass> factory) where TClass : class
            => Register(factory, string.Empty, false);

        public void Register<TClass>(Func<TClass> factory, bool createInstanceImmediately) where TClass : class
            => Register(factory, string.Empty, createInstanceImmediately);

        public void Register<TClass>(Func<TClass> factory, string key) where TClass : class
            => Register(factory, key, false);

        public void Register<TClass>(Func<TClass> factory, string key, bool createInstanceImmediately) where TClass : class
            => Register(typeof(TClass), key, factory, createInstanceImmediately);

        public void Reset()
        {
            // Both tables share the lock on factories.
            lock (factories)
            {
                factories.Clear();
                instances.Clear();
            }
        }

        public void Unregister<TClass>() where TClass : class
        {
            lock (factories)
            {
                factories.Remove(typeof(TClass));
                instances.Remove(typeof(TClass));
            }
        }

        public void Unregister<TClass>(TClass instance) where TClass : class
        {
            lock (factories)
            {
                if (instances.TryGetValue(typeof(TClass), out var created))
                {
                    // The keys are copied first because removing from a dictionary while
                    // enumerating it throws. The factories stay, so a later request makes a new
                    // instance.
                    foreach (string key in created.Where(c => c.Value == instance).Select(c => c.Key).ToArray())
                        created.Remove(key);
                }
            }
        }

        public void Unregister<TClass>(string key) where TClass : class
        {
            lock (factories)
            {
                if (factories.TryGetValue(typeof(TClass), out var keyed))
                    keyed.Remove(key);
                if (instances.TryGetValue(typeof(TClass), out var created))
                    created.Remove(key);
            }
        }

        public object GetService(Type serviceType) => GetInstance(serviceType);

        public object GetInstance(Type serviceType) => GetInstance(serviceType, null);

        public object GetInstance(Type serviceType, string key)
        {
            // A null key means the registration without a key.
            key = key ?? string.Empty;
            lock (factories)
            {
                Type type = Registered(serviceType) ?? throw new ActivationException($"No {serviceType.Name} is registered.");
                if (!instances.TryGetValue(type, out var created))
                    instances[type] = created = new Dictionary<string, object>();

                if (!created.TryGetValue(key, out object instance))
                {
                    var keyed = factories[type];
                    // An unknown key falls back to the factory without a key, but the result is
                    // cached under the requested key. With a registration only under "", requests
                    // for "a" and "" give two separate instances.
                    if (!keyed.TryGetValue(key, out var factory) && !keyed.TryGetValue(string.Empty, out factory))
                        throw new ActivationException($"No {serviceType.Name} is registered under \"{key}\".");

                    // The factory runs inside the lock. C# locks are reentrant, so a factory that
                    // calls CreateInstance and GetInstance on the same thread does not deadlock.
                    created[key] = instance = factory();
                }

                return instance;
            }
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            lock (factories)
            {
                Type type = Registered(serviceType);
                // Only registered keys are listed, so instances cached under fallback keys are
                // left out.
                return type == null ? Enumerable.Empty<object>() : factories[type].Keys.ToArray().Select(key => GetInstance(type, key)).ToArray();
            }
        }

        public TService GetInstance<TService>() => (TService)GetInstance(typeof(TService));

        public TService GetInstance<TService>(string key) => (TService)GetInstance(typeof(TService), key);

        public IEnumerable<TService> GetAllInstances<TService>() => GetAllInstances(typeof(TService)).Cast<TService>();

        /// <summary>
        /// A new instance of the type, made with its [PreferredConstructor] or else its longest constructor:
        /// each parameter takes the first argument given that fits it, or else the container's instance of its type.
        /// </summary>
        public object CreateInstance(Type type, params object[] args)
        {
            // Constructors marked with PreferredConstructorAttribute sort first, then the one with
            // the most parameters; First throws if the type has no public constructor.
            ConstructorInfo constructor = type.GetConstructors()
                .OrderByDescending(c => c.IsDefined(typeof(PreferredConstructorAttribute)))
                .ThenByDescending(c => c.GetParameters().Length)
                .First();
            var given = args.ToList();
            object[] values = constructor.GetParameters().Select(p =>
            {
                // Each given argument fills at most one parameter, the first one it fits, because
                // it is removed once used; a null argument never fits.
                object arg = given.FirstOrDefault(a => p.ParameterType.IsInstanceOfType(a));
                if (arg == null)
                    return p.HasDefaultValue && Registered(p.ParameterType) == null ? p.DefaultValue : GetInstance(p.ParameterType);

                given.Remove(arg);
                return arg;
            }).ToArray();
            return constructor.Invoke(values);
        }

        public T CreateInstance<T>(params object[] args) => (T)CreateInstance(typeof(T), args);

        private void Register(Type type, string key, Func<object> factory, bool createInstanceImmediately)
        {
            lock (factories)
            {
                if (!factories.TryGetValue(type, out var keyed))
                    factories[type] = keyed = new Dictionary<string, Func<object>>();

                // Replacing a factory removes the instance cached under that key, so the next
                // request uses the new factory.
                keyed[key] = factory;
                if (instances.TryGetValue(type, out var created))
                    created.Remove(key);
            }

            // Runs outside the lock block; GetInstance takes the lock itself.
            if (createInstanceImmediately)
                GetInstance(type, key);
        }

        private Type Registered(Type serviceType)
        {
            // An exact match wins; otherwise the first registered type assignable to the requested
            // one is used, in the dictionary's enumeration order.
            lock (factories)
                return factories.ContainsKey(serviceType) ? serviceType : factories.Keys.FirstOrDefault(serviceType.IsAssignableFrom);
        }
    }
}
