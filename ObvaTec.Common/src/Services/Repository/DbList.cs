/*
 * Keeps one CSV-backed table in memory as records keyed by an integer Id and writes the whole
 * table back through CSVUtils after changes. Single-record methods write unless saveData is false.
 * The bulk methods pass false for each record and write once at the end. Lookups, duplicate checks
 * and id generation go through Elements, which skips null slots, while indexing, Count and
 * enumeration use the raw list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObvaTec.Common.Services.Analytics;
using System.Linq;
using ObvaTec.Common.Utils;
using Cirrious.CrossCore;

namespace ObvaTec.Common.Services.Repository
{
    public class DbIgnore : System.Attribute
    {
        public DbIgnore()
        {
        }
    }

    public class DbList<T> : IEnumerable<T> where T : ICSVTable, new()
    {
        List<T> _elements;

        IEnumerable<T> Elements
        {
            get { return _elements.Where(x => x != null); }
        }

        public DbList()
        {
            _elements = new List<T>();
        }

        public T this[int index]
        {
            get { return _elements[index]; }
            set { _elements [index] = value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        public T Find(Predicate<T> predicate)
        {
            return Elements.ToList().Find(predicate);
        }

        public int Count
        {
            get { return _elements.Count;} 
        }

        /// <summary>
        /// A duplicate Id is reported, not thrown: a CSVPrimaryKeyException with the type name goes
        /// to the insights service. The element is dropped and nothing is written.
        /// </summary>
        public void Insert(T element, bool saveData = true)
        {
            if (Elements.Any(x => x.Id == element.Id))
            {
                var dict = new Dictionary<string, string>
                {
                    {AnalyticsEventNames.PRIMARYKEY, typeof(T).ToString()}
                };

                Mvx.GetSingleton<IInsightsService>().ReportError(new CSVPrimaryKeyException(), dict);
                return;
            }

            // An Id of 0 means unassigned and receives a generated one.
            if (element.Id == 0)
            {
                element.Id = GetId();
            }

            _elements.Add(element);

            if (saveData)
            {
                CSVUtils.Write(this);
            }
        }

        /// <summary>
        /// The next Id is the highest existing Id plus one, so ids 3 and 7 give 8. With no non-null
        /// elements, Max throws and the catch yields 1.
        /// </summary>
        private int GetId()
        {
            int id;
            try
            {
                id = Elements.Max(x => x.Id) + 1;
            }
            catch
            {
                id = 1;
            }

            return id;
        }

        /// <summary>
        /// Replaces the element at the old element's index so list order is kept; an unknown Id
        /// throws CSVUpdateKeyException.
        /// </summary>
        public void Update(T element, bool saveData = true)
        {
            var existingElement = Elements.FirstOrDefault(x => x.Id == element.Id);
            if (existingElement != null)
            {
                var index = _elements.IndexOf(existingElement);
                _elements[index] = element;
                if (saveData)
                {
                    CSVUtils.Write(this);
                }
            }
            else
            {
                throw new CSVUpdateKeyException();
            }
        }

        public void Delete(T element, bool saveData = true)
        {
            Delete(element.Id, saveData);
        }

        /// <summary>
        /// An Id that is not present is ignored, and nothing is written.
        /// </summary>
        public void Delete(int id, bool saveData = true)
        {
            var element = Elements.FirstOrDefault(x => x.Id == id);
            if (element != null)
            {
                _elements.Remove(element);
                if (saveData)
                {
                    CSVUtils.Write(this);
                }
            }
        }

        public void InsertOrReplace(T element, bool saveData = true)
        {
            if (Elements.Any(x => x.Id == element.Id))
            {
                Update(element, saveData);
            }
            else
            {
                Insert(element, saveData);
            }
        }

        public void InsertAll(IEnumerable<T> elements)
        {
            foreach (var element in elements.ToArray())
            {
                Insert(element, false);
            }

            CSVUtils.Write(this);
        }

        /// <summary>
        /// An unknown Id throws out of the loop before the write, so replacements already made stay
        /// in memory but are not saved.
        /// </summary>
        public void UpdateAll(IEnumerable<T> elements)
        {
            foreach (var element in elements.ToArray())
            {
                Update(element, false);
            }

            CSVUtils.Write(this);
        }

        public void InsertOrReplaceAll(IEnumerable<T> elements)
        {
            foreach (var element in elements.ToArray())
            {
                InsertOrReplace(element, false);
            }

            CSVUtils.Write(this);
        }

        public void DeleteAll(Func<T, bool> predicate)
        {
            // The matches are copied to an array first because Delete removes from the underlying
            // list, which would break a live enumeration.
            foreach (T element in Elements.Where(predicate).ToArray())
            {
                Delete(element, false);
            }

            CSVUtils.Write(this);  
        }

        public void DeleteAll()
        {
            _elements.Clear();
            CSVUtils.Write(this);
        }

        public void DeleteAll(List<T> list)
        {
            foreach (var element in list)
            {
                Delete(element.Id, false);
            }

            CSVUtils.Write(this);
        }

        /// <summary>
        /// With secure set, the result comes from the Clone extension. Otherwise it is a new list
        /// holding the same element references, with nulls left out.
        /// </summary>
        public List<T> ToList(bool secure = false)
        {
            if (secure)
                return Elements.Clone();

            return Elements.ToList();
        }

        /// <summary>
        /// Clear and Remove change memory only; the file keeps the old rows until a later write.
        /// </summary>
        public void Clear()
        {
            _elements.Clear();
        }

        public void Remove(Predicate<T> match)
        {
            _elements.RemoveAll(match);
        }
    }
}
