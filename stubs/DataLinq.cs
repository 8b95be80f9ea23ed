// Stand-in of the Windows Phone 7.1 platform: System.Data.Linq, the phone's local database
// (LINQ to SQL over SQL Server Compact). "Data Source=isostore:/NAME" is the XML file NAME in the
// app's isolated storage, holding the rows of each [Table] by its [Column] members.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public enum AutoSync
    {
        OnInsert
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public bool CanBeNull { get; set; }
        public AutoSync AutoSync { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AssociationAttribute : Attribute
    {
        public string Storage { get; set; }
        public string ThisKey { get; set; }
        public string OtherKey { get; set; }
        public bool IsForeignKey { get; set; }
    }
}

namespace System.Data.Linq
{
    public class DataContext
    {
        // Every context opens the same file, so reading and saving it are serialized.
        private static readonly object FileLock = new object();

        private readonly string _fileName;
        private readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();
        // Within one context a row is one object: by type, then by primary key.
        private readonly Dictionary<Type, Dictionary<object, object>> _identities = new Dictionary<Type, Dictionary<object, object>>();
        // Each loaded entity with its row as last read or written, to find the changed columns.
        private readonly Dictionary<object, XElement> _loaded = new Dictionary<object, XElement>();
        internal readonly List<object> Inserts = new List<object>();
        internal readonly List<object> Deletes = new List<object>();

        public DataContext(string fileOrConnection)
        {
            if (fileOrConnection != null)
            {
                // A null connection string leaves the file name null here, whereas LINQ to SQL's
                // DataContext throws ArgumentNullException.
                string source = fileOrConnection.Substring(fileOrConnection.IndexOf('=') + 1).Trim();
                _fileName = source.StartsWith("isostore:/") ? source.Substring("isostore:/".Length) : source;
            }
        }

        public bool DatabaseExists()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(_fileName);
            }
        }

        public void CreateDatabase()
        {
            XElement database = new XElement("Database", GetType().GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(Table<>))
                .Select(p => new XElement(TableName(p.PropertyType.GetGenericArguments()[0]))));
            lock (FileLock)
            {
                Save(new XDocument(database));
            }
        }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            object table;
            if (!_tables.TryGetValue(typeof(TEntity), out table))
            {
                table = new Table<TEntity>(this);
                _tables.Add(typeof(TEntity), table);
            }
            return (Table<TEntity>)table;
        }

        public void SubmitChanges()
        {
            lock (FileLock)
            {
                XDocument document = Read();

                // New rows take the next free value of their generated key, written back to the entity.
                foreach (object entity in Inserts)
                {
                    PropertyInfo key = PrimaryKey(entity.GetType());
                    XElement table = document.Root.Element(TableName(entity.GetType()));
                    if (Column(key).IsDbGenerated)
                    {
                        // The generated key is one more than the largest stored key, so a deleted
                        // highest key is handed out again; SQL Server Compact identity columns
                        // keep counting upward instead.
                        key.SetValue(entity, table.Elements().Select(r => (int)r.Attribute(key.Name)).DefaultIfEmpty(0).Max() + 1, null);
                    }
                    table.Add(new XElement("Row", new XAttribute(key.Name, Text(key.GetValue(entity, null)))));
                }

                List<object> kept = Inserts.Concat(_loaded.Keys).Where(e => !Deletes.Contains(e)).ToList();

                // Foreign keys are taken from the entity that each foreign-key association holds.
                foreach (object entity in kept)
                {
                    foreach (PropertyInfo property in entity.GetType().GetProperties())
                    {
                        AssociationAttribute association = Association(property);
                        object other = association != null && association.IsForeignKey ? property.GetValue(entity, null) : null;
                        if (other != null)
                        {
                            entity.GetType().GetProperty(association.ThisKey).SetValue(entity, other.GetType().GetProperty(association.OtherKey).GetValue(other, null), null);
                        }
                    }
                }

                foreach (object entity in Deletes)
                {
                    Row(document, entity).Remove();
                    Identities(entity.GetType()).Remove(PrimaryKey(entity.GetType()).GetValue(entity, null));
                    _loaded.Remove(entity);
                }

                foreach (object entity in kept)
                {
                    XElement before;
                    if (!_loaded.TryGetValue(entity, out before))
                    {
                        before = new XElement("Row");
                    }
                    XElement after = ToRow(entity);
                    List<XName> changed = after.Attributes().Concat(before.Attributes()).Select(a => a.Name).Distinct()
                        .Where(n => (string)after.Attribute(n) != (string)before.Attribute(n)).ToList();
                    if (changed.Count > 0)
                    {
                        XElement row = Row(document, entity);
                        changed.ForEach(n => row.SetAttributeValue(n, (string)after.Attribute(n)));
                    }
                    _loaded[entity] = after;
                    Identities(entity.GetType())[PrimaryKey(entity.GetType()).GetValue(entity, null)] = entity;
                }

                Save(document);
                Inserts.Clear();
                Deletes.Clear();
            }
        }

        // Within one context a row is one object: another object with a loaded row's key can't be added.
        internal void Insert(object entity)
        {
            object loaded;
            if (Identities(entity.GetType()).TryGetValue(PrimaryKey(entity.GetType()).GetValue(entity, null), out loaded) && loaded != entity)
            {
                throw new InvalidOperationException("This context has already loaded another object with the key of the added one.");
            }
            Inserts.Add(entity);
        }

        internal List<TEntity> Load<TEntity>()
        {
            XDocument document;
            lock (FileLock)
            {
                document = Read();
            }
            return document.Root.Element(TableName(typeof(TEntity))).Elements()
                .Select(r => (TEntity)Materialize(typeof(TEntity), r, document)).ToList();
        }

        private object Materialize(Type type, XElement row, XDocument document)
        {
            PropertyInfo key = PrimaryKey(type);
            object id = Value((string)row.Attribute(key.Name), key.PropertyType);
            object entity;
            if (Identities(type).TryGetValue(id, out entity))
            {
                return entity;
            }

            entity = Activator.CreateInstance(type);
            foreach (PropertyInfo column in Columns(type))
            {
                column.SetValue(entity, Value((string)row.Attribute(column.Name), column.PropertyType), null);
            }
            Identities(type).Add(id, entity);
            _loaded.Add(entity, ToRow(entity));

            // An EntitySet holds the rows whose OtherKey equals its ThisKey; a foreign-key
            // association holds the row it names.
            foreach (PropertyInfo property in type.GetProperties())
            {
                AssociationAttribute association = Association(property);
                if (association == null)
                {
                    continue;
                }
                string thisKey = Text(type.GetProperty(association.ThisKey).GetValue(entity, null));
                if (association.IsForeignKey)
                {
                    XElement other = Rows(document, property.PropertyType, association.OtherKey, thisKey).FirstOrDefault();
                    property.SetValue(entity, other == null ? null : Materialize(property.PropertyType, other, document), null);
                }
                else
                {
                    Type otherType = property.PropertyType.GetGenericArguments()[0];
                    IEntitySet set = (IEntitySet)property.GetValue(entity, null);
                    foreach (XElement other in Rows(document, otherType, association.OtherKey, thisKey).ToList())
                    {
                        set.Load(Materialize(otherType, other, document));
                    }
                }
            }
            return entity;
        }

        private Dictionary<object, object> Identities(Type type)
        {
            Dictionary<object, object> identities;
            if (!_identities.TryGetValue(type, out identities))
            {
                identities = new Dictionary<object, object>();
                _identities.Add(type, identities);
            }
            return identities;
        }

        private XDocument Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.OpenFile(_fileName, FileMode.Open))
            {
                return XDocument.Load(stream);
            }
        }

        private void Save(XDocument document)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.OpenFile(_fileName, FileMode.Create))
            {
                document.Save(stream);
            }
        }

        private static XElement Row(XDocument document, object entity)
        {
            PropertyInfo key = PrimaryKey(entity.GetType());
            return Rows(document, entity.GetType(), key.Name, Text(key.GetValue(entity, null))).First();
        }

        private static IEnumerable<XElement> Rows(XDocument document, Type type, string column, string value)
        {
            return document.Root.Element(TableName(type)).Elements().Where(r => (string)r.Attribute(column) == value);
        }

        private static XElement ToRow(object entity)
        {
            XElement row = new XElement("Row");
            foreach (PropertyInfo column in Columns(entity.GetType()))
            {
                row.SetAttributeValue(column.Name, Text(column.GetValue(entity, null)));
            }
            return row;
        }

        private static string Text(object value)
        {
            if (value is DateTime)
            {
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (value is bool)
            {
                return XmlConvert.ToString((bool)value);
            }
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Value(string text, Type type)
        {
            Type valueType = Nullable.GetUnderlyingType(type) ?? type;
            if (text == null)
            {
                return null;
            }
            if (valueType == typeof(DateTime))
            {
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            }
            return Convert.ChangeType(text, valueType, CultureInfo.InvariantCulture);
        }

        private static string TableName(Type type)
        {
            return ((TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute))).Name ?? type.Name;
        }

        private static ColumnAttribute Column(PropertyInfo property)
        {
            return (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute));
        }

        private static AssociationAttribute Association(PropertyInfo property)
        {
            return (AssociationAttribute)Attribute.GetCustomAttribute(property, typeof(AssociationAttribute));
        }

        private static IEnumerable<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties().Where(p => Column(p) != null);
        }

        private static PropertyInfo PrimaryKey(Type type)
        {
            return Columns(type).First(p => Column(p).IsPrimaryKey);
        }
    }

    public sealed class Table<TEntity> : IEnumerable<TEntity> where TEntity : class
    {
        private readonly DataContext _context;

        internal Table(DataContext context)
        {
            _context = context;
        }

        public void InsertOnSubmit(TEntity entity)
        {
            _context.Insert(entity);
        }

        public void DeleteOnSubmit(TEntity entity)
        {
            // The entity is queued without any check, whereas LINQ to SQL throws
            // InvalidOperationException when the entity isn't attached to the context.
            _context.Deletes.Add(entity);
        }

        public void DeleteAllOnSubmit(IEnumerable<TEntity> entities)
        {
            _context.Deletes.AddRange(entities.ToList());
        }

        // Each enumeration reads the stored rows; rows already loaded by this context keep their object.
        public IEnumerator<TEntity> GetEnumerator()
        {
            // Table is only IEnumerable here, so queries run in memory over every stored row; LINQ
            // to SQL's Table is IQueryable and translates queries to SQL.
            return _context.Load<TEntity>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal interface IEntitySet
    {
        void Load(object entity);
    }

    public sealed class EntitySet<TEntity> : IEnumerable<TEntity>, IEntitySet where TEntity : class
    {
        private readonly List<TEntity> _entities = new List<TEntity>();
        private readonly Action<TEntity> _onAdd;
        private readonly Action<TEntity> _onRemove;

        public EntitySet(Action<TEntity> onAdd, Action<TEntity> onRemove)
        {
            _onAdd = onAdd;
            _onRemove = onRemove;
        }

        public int Count
        {
            get { return _entities.Count; }
        }

        public void Assign(IEnumerable<TEntity> entitySource)
        {
            List<TEntity> source = entitySource.ToList();
            foreach (TEntity entity in _entities.ToList())
            {
                _entities.Remove(entity);
                _onRemove(entity);
            }
            foreach (TEntity entity in source)
            {
                _entities.Add(entity);
                _onAdd(entity);
            }
        }

        // Rows loaded from the database join the set without the add callback.
        void IEntitySet.Load(object entity)
        {
            _entities.Add((TEntity)entity);
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return _entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public struct EntityRef<TEntity> where TEntity : class
    {
        private TEntity _entity;

        public TEntity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
    }
}
