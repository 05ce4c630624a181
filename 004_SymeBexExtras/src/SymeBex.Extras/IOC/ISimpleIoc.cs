using CommonServiceLocator;
using System;
using System.ComponentModel.Design;

namespace SymeBex.Extras.IOC
{
    /// <summary>
    /// Container contract that adds registration, lookup, reset and removal to IServiceLocator.
    /// </summary>
    public interface ISimpleIoc : IServiceLocator
    {
        /// <summary>
        /// Determines if a specific instance has been created for this container.
        /// </summary>
        /// <typeparam name="TClass">The type to check.</typeparam>
        /// <returns>True if already instantiated, false if never instantiated.</returns>
        bool ContainsCreated<TClass>() ;

        /// <summary>
        /// Determines if a specific instance has been created for this container.
        /// </summary>
        /// <typeparam name="TClass">The type to check.</typeparam>
        /// <param name="key">The key to check, in order to be sure that
        /// it has not been already instantiated with a different key.</param>
        /// <returns>True if already instantiated, false if never instantiated.</returns>
        bool ContainsCreated<TClass>(string key);

        /// <summary>
        /// Checks whether the type <typeparamref name="T"/> 
        /// has been registered in the SimpleIoc.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <returns>True if the type has been registered.</returns>
        bool IsRegistered<T>() ;

        /// <summary>
        /// Checks whether the type <typeparamref name="T"/> and
        /// the key have been registered in the SimpleIoc.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <param name="key">The key to check.</param>
        /// <returns>True if the type has been registered.</returns>
        bool IsRegistered<T>(string key) ;

        #region Register


        /// <summary>
        /// Registers TClass as the implementation resolved for TInterface.
        /// </summary>
        void Register<TInterface, TClass>()
    where TInterface : class
    where TClass : class;


        /// <summary>
        /// createInstanceImmediately asks for the instance to be built at registration rather than
        /// on first resolve.
        /// </summary>
        void Register<TInterface, TClass>(bool createInstanceImmediately)
            where TInterface : class
            where TClass : class;


        void Register<TClass>()
            where TClass : class;

        void Register<TClass>(bool createInstanceImmediately)
            where TClass : class;


        /// <summary>
        /// Factory overloads let the caller control construction. The keyed forms allow several
        /// instances of one type.
        /// </summary>
        void Register<TClass>(Func<TClass> factory)
            where TClass : class;

        void Register<TClass>(Func<TClass> factory, bool createInstanceImmediately)
            where TClass : class;


        void Register<TClass>(Func<TClass> factory, string key)
            where TClass : class;


        void Register<TClass>(Func<TClass> factory, string key, bool createInstanceImmediately)
            where TClass : class;

        #endregion
        void Reset();

        #region Unregister


        void Unregister<TClass>()
            where TClass : class;


        /// <summary>
        /// Removes one particular instance rather than the whole registration.
        /// </summary>
        void Unregister<TClass>(TClass instance)
            where TClass : class;


        void Unregister<TClass>(string key)
            where TClass : class;

        #endregion
    }
}
