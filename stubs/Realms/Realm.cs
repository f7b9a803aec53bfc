// Stand-in for the Realm database (package Realm, not served here): an in-memory store per
// configuration, kept for the life of the process, with only the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Realms
{
    public class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
    }

    public class RealmConfiguration
    {
        public RealmConfiguration(string databasePath = "default.realm")
        {
            DatabasePath = databasePath;
        }

        public string DatabasePath { get; }
    }

    public class Realm
    {
        static readonly Dictionary<string, List<RealmObject>> Bancos = new Dictionary<string, List<RealmObject>>();

        readonly List<RealmObject> objetos;

        Realm(List<RealmObject> objetos)
        {
            this.objetos = objetos;
        }

        /// <summary>
        /// Every instance opened with the same path sees the same objects.
        /// </summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            lock (Bancos)
            {
                if (!Bancos.TryGetValue(config.DatabasePath, out var objetos))
                    Bancos[config.DatabasePath] = objetos = new List<RealmObject>();
                return new Realm(objetos);
            }
        }

        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (objetos)
                return objetos.OfType<T>().ToList().AsQueryable();
        }

        /// <summary>
        /// Runs the changes as one transaction: an exception undoes all of them.
        /// </summary>
        public void Write(Action action)
        {
            lock (objetos)
            {
                var antes = objetos.ToList();
                try
                {
                    action();
                }
                catch
                {
                    objetos.Clear();
                    objetos.AddRange(antes);
                    throw;
                }
            }
        }

        /// <summary>
        /// With update false an object whose primary key is already stored throws; with update
        /// true it replaces the stored one. An object without a primary key is simply added.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            lock (objetos)
            {
                var chave = obj.GetType().GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
                if (chave != null)
                {
                    var valor = chave.GetValue(obj);
                    var existente = objetos.FirstOrDefault(o => o.GetType() == obj.GetType() && Equals(chave.GetValue(o), valor));
                    if (existente != null && !update)
                        throw new InvalidOperationException($"Primary key {valor} already exists in {obj.GetType().Name}.");
                    objetos.Remove(existente);
                }
                if (!objetos.Contains(obj))
                    objetos.Add(obj);
                return obj;
            }
        }

        public void Remove(RealmObject obj)
        {
            lock (objetos)
                objetos.Remove(obj);
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            lock (objetos)
                objetos.RemoveAll(o => o is T);
        }
    }
}
