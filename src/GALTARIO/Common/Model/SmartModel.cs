using System.Collections.Generic;

using System.Text; // StringBuilder
using System.Reflection; // FieldInfo
using GALTARIO.Game.Model; // for Storage static access
using GALTARIO.Game.Actor;

namespace GALTARIO.Common.Model
    {
    // "smart" wrapper around any sharable Model instances (from actors, world items, etc); it can notify when data changes
    public class SmartModel : Observable
        {
        /// <summary>
        /// Created lazily by ToSmartModel and never cleared, so one SmartModel per id lives for the
        /// rest of the process.
        /// </summary>
        private static Dictionary<int, SmartModel> _smartMap = null; // maps which IModel instances have SmartModel counterparts (used by callback events to know what instance triggered the save)

        // specialized constructor used more as private factory method: receives an IModel; sets its id and detects fields and values
        private SmartModel( IModel model )
            {
            RawAttributes = new Dictionary<string, ObservableProperty>();

            _model = model;
            IsInstance = true;

            // IsInstance is already true here, so SaveAllFields only wraps the current values and
            // never resets them to defaults.
            SaveAllFields( model );
            }

        // Id (like string id = Model)            
        public ID Id
            {
            get { return _model.Id; }
            }
        
        public bool IsInstance { get; protected set; }

        // RawModel
        public IModel RawModel
            {
            get { return _model; }
            }

        // Type (like string type = Model.TypeName())
        public string Type
            {
            get { return _model.TypeName(); }
            }

        // HashTable<Attributes>
        public Dictionary<string, ObservableProperty> RawAttributes { get; protected set; }

        /// <summary>
        /// Returns the cached wrapper for this model's id, so every caller shares the same
        /// properties and callbacks. A different IModel object with an id already cached gets the
        /// old wrapper, which still points at the first object.
        /// </summary>
        public static SmartModel ToSmartModel( IModel model )
            {
            if( _smartMap == null ) _smartMap = new Dictionary<int, SmartModel>();

            SmartModel theModel;
            // Looked up with a cast to int but added with ToInt(); both must give the same key or
            // a second wrapper would be added and Add would throw on the duplicate.
            if( _smartMap.TryGetValue( ( int ) model.Id, out theModel ) ) return theModel;
            else
                {
                theModel = new SmartModel( model );
                _smartMap.Add( model.Id.ToInt(), theModel );

                return theModel;
                }
            
            }

        private IModel     _model;
        protected OnChangeCallback _callbacks;

        /// <summary>
        /// Wraps each reflected field in an ObservableProperty. Keys with the "Info." prefix are
        /// bound to model.Info rather than the model itself.
        /// </summary>
        private void SaveAllFields( IModel model )
            {
            Dictionary<string, FieldInfo> fieldsOfModel = GetFieldsOfModel( model );
            foreach ( KeyValuePair<string, FieldInfo> pair in fieldsOfModel )
                {

                // we don't support arrays
                if( pair.Value.FieldType.IsArray || pair.Value.FieldType == typeof ( ID ) ) continue; // we don't need to store model id, it's already mapped

                ObservableProperty attr;
                if( pair.Key.Contains ( "Info." ) ) attr = new ObservableProperty ( model.Info, pair.Value, pair.Key );
                else attr = new ObservableProperty ( model, pair.Value, pair.Key );

                // Add throws if a key repeats; GetFieldsOfModel gives each field a distinct name,
                // with Info fields kept apart by their "Info." prefix.
                RawAttributes.Add ( pair.Key, attr );

                // when initializing a new model, ensures all properties have default value
                if( !IsInstance ) Set( pair.Key, GetDefault( pair.Value ) );
                }
            }

        // returns the names of all properties
        public string[] GetProperties()
            {
            string[] properties = new string[RawAttributes.Count];
            RawAttributes.Keys.CopyTo( properties, 0 );

            return properties;
            }

        // used to check if a property was already added
        public bool HasProperty( string name )
            {
            return RawAttributes.ContainsKey( name );
            }

        // generic get value
        public object Get( string name )
            {
            // An unknown name yields null rather than throwing, unlike Set.
            if( RawAttributes.ContainsKey( name ) ) return RawAttributes[ name ].Value;
            else return null;
            }

        // typed get methods
        public T Get< T >( string name )
            {
            // An unknown name gives default(T); a known name whose value is not a T throws
            // InvalidCastException.
            return !RawAttributes.ContainsKey(name) ? default(T) : (T) RawAttributes[name].Value;
            }

        // sets a new value to a field. this value will be observed by both any OnChange callbacks. callbacks will be notified immediately.
        public void Set( string name, object value )
            {
            // Throws KeyNotFoundException for an unknown name. Global callbacks run after the
            // property's own Set, so they see the new value.
            ObservableProperty p = RawAttributes[ name ];
            p.Set( value );

            // notify callbacks
            if( _callbacks != null ) _callbacks( p );
            }

        /// <summary>
        /// ForceNotify goes to each property's own listeners only; callbacks added through
        /// OnChangeAll are not called here.
        /// </summary>
        public void ForceNotifyAll()
            {
            // useful, for example, when a collection ModelInfo has changed.
            // in that case, several properties are changed, so this tells to notify them all on demand
            foreach ( KeyValuePair<string, ObservableProperty> prop in RawAttributes ) prop.Value.ForceNotify();
            }

        public void ForceNotify( string name )
            {
            ObservableProperty prop;
            if ( RawAttributes.TryGetValue( name, out prop ) ) prop.ForceNotify();
            }

        public void OnChangeAll( OnChangeCallback callback )
            {
            OnChange( null, callback );
            }

        public void OnChange( string propertyName, OnChangeCallback callback )
            {
            // A null name adds a global callback. A null name with a null callback falls through
            // to ContainsKey(null), which throws ArgumentNullException.
            if( propertyName == null && callback != null ) _callbacks += callback;
            else if ( RawAttributes.ContainsKey( propertyName ) ) RawAttributes[ propertyName ].OnChange( callback );
            }

        public void OffAll( OnChangeCallback callback )
            {
            // unregister event
            _callbacks -= callback;
            }

        public void Off( string propertyName, OnChangeCallback callback )
            {
            if( RawAttributes.ContainsKey( propertyName ) ) RawAttributes[ propertyName ].Off( callback );
            }

        /// <summary>
        /// Strings get "&lt;fieldName&gt; default", value types their zero value, and every other
        /// reference type null.
        /// </summary>
        private static object GetDefault( FieldInfo field )
            {
            // from: http://stackoverflow.com/a/2490810
            System.Type t = field.FieldType;

            if( t == typeof ( string ) ) return field.Name + " default";
            else if( t.IsValueType ) return System.Activator.CreateInstance( t );
            else return null;
            }

        // static method to get all properties of a model rather then constructing a model
        public static string[] GetPropertiesOfModel( IModel model )
            {
            Dictionary<string, FieldInfo> fieldsOfModel = GetFieldsOfModel( model );
            string[] properties = new string[fieldsOfModel.Count];
            fieldsOfModel.Keys.CopyTo( properties, 0 );
            return properties;
            }

        // another variation to get all properties of a model, but including the inner ModelInfo fields
        public static Dictionary<string, FieldInfo> GetFieldsOfModel( IModel model )
            {
            /* here we want to get all the supported fields of both Model and ModelInfo
             * for this, we need to model Info.GetType.GetFields() - which we don't have from Model -
             * and merge them altogether in a new array */

            FieldInfo[] modelFields = model.GetType().GetFields( BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );

            Dictionary<string, FieldInfo> allfields = new Dictionary<string, FieldInfo>();
            for( int i = 0; i < modelFields.Length; i++ )
                {
                if( modelFields[ i ].Name == "_info" )
                    {
                    if( model.Info != null )
                        {
                        FieldInfo[] modelInfoFields = model.Info.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public );
                        for( int j = 0; j < modelInfoFields.Length; j++ ) allfields.Add( "Info." + modelInfoFields[ j ].Name, modelInfoFields[ j ] );
                        }
                    }
                else allfields.Add( modelFields[ i ].Name, modelFields[ i ] );
                }

            return allfields;
            }

        // variation that only works with ModelInfos, unlike GetFieldsOfModel and GetProperties, which will match with Model and its ModelInfos
        public static string[] GetPropertiesOfObject( object obj )
            {
            FieldInfo[] objectFields = obj.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance );

            string[] properties = new string[objectFields.Length];
            for( int i = 0; i < objectFields.Length; i++ ) properties[i] = objectFields[i].Name;
            return properties;
            }

        // Utils
        public static void RemoveFromWallet( int tech, int nano, int gold )
            {
            ObscuredPersistentWalletInfo info = Storage.Wallet.GetInfo();
            SmartModel smartModel = ToSmartModel( Storage.Wallet );

            info.TechPoints -= tech;
            info.NanoPoints -= nano;
            info.GOLD -= gold;
            
            // update model
            smartModel.ForceNotifyAll();
            }

        /// <summary>
        /// Same pattern as RemoveFromWallet. Nothing is saved here; callers persist with
        /// Storage.SaveGame.
        /// </summary>
        public static void AddToWallet( int tech = 0, int nano = 0, int gold = 0 )
	    {
            ObscuredPersistentWalletInfo info = Storage.Wallet.GetInfo();
            SmartModel smartModel = ToSmartModel( Storage.Wallet );

            info.TechPoints += tech;
            info.NanoPoints += nano;
            info.GOLD       += gold;

            smartModel.ForceNotifyAll();
	    }

        /// <summary>
        /// Returns null when the ids, the attribute counts and every property compared with Equals
        /// all match; otherwise returns text describing the first difference found.
        /// </summary>
        public static string CompareModels( SmartModel m1, SmartModel m2 )
            {
            // check id
            if( m1.Id != m2.Id ) return "Id error: " + ( string ) m1.Id + " differs from " + ( string ) m2.Id;

            // check if all properties are matching
            if( m1.RawAttributes.Count != m2.RawAttributes.Count ) return "attributes count error in " + ( string ) m1.Id + ": " + m1.RawAttributes.Count + " != " + m2.RawAttributes.Count;
            foreach( string key in m1.RawAttributes.Keys )
                {
                if( !m2.RawAttributes.ContainsKey( key ) ) return "attributes key error: m2 doesn't contain " + key;


                if( !m1.RawAttributes[ key ].Equals( m2.RawAttributes[ key ] ) ) return "Mismatch between property: " + key + " ( " + m1.RawAttributes[ key ].Value + " != " + m2.RawAttributes[ key ].Value + " )";
                }

            // calculation passed
            return null;
            }
        }
    }
