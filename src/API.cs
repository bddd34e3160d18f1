using System;
using YeloDebug;

namespace Abide_AddOn_API
{
    /// <summary>
    /// Wraps one entry per supported map type; callers are expected to fill exactly one field, and
    /// the Halo 2 entry wins if both are set.
    /// </summary>
    public struct IndexEntry
    {
        /// <summary>
        /// Gets the class of the tag.
        /// </summary>
        public string Class
        {
            get
            {
                if (H2_Entry != null)
                    return H2_Entry.Class;
                if (H2B_Entry != null)
                    return H2B_Entry.Class;

                // Reached when neither field is set, as in a default-constructed value.
                throw new NotImplementedException("Map type not yet supported.");
            }
        }

        /// <summary>
        /// Gets the offset of the tag in the map as seen in the plugIn editor.
        /// </summary>
        public int Offset
        {
            get
            {
                if (H2_Entry != null)
                    return H2_Entry.Offset;
                if (H2B_Entry != null)
                    return H2B_Entry.Offset;

                // Same rule as Class: with no entry set, reading the offset throws.
                throw new NotImplementedException("Map type not yet supported.");
            }
        }

        /// <summary>
        /// Holds the Halo 2 index entry.
        /// </summary>
        public Halo_2_Map.IndexEntry H2_Entry;

        /// <summary>
        /// Holds the Halo 2 Beta index entry.
        /// </summary>
        public Halo_2_Beta_Map.IndexEntry H2B_Entry;
    }

    /// <summary>
    /// Provides information about a changed tag selection.
    /// </summary>
    public class TagChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the selected tag.
        /// </summary>
        public IndexEntry TagEntry { get; protected set; }

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="changedTag"></param>
        public TagChangedEventArgs(IndexEntry changedTag)
        {
            TagEntry = changedTag;
        }
    }

    /// <summary>
    /// Provides information about a changed Xbox selection.
    /// </summary>
    public class XboxChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the selected Xbox.
        /// </summary>
        public DebugXbox XboxEntry { get; protected set; }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="changedXbox"></param>
        public XboxChangedEventArgs(DebugXbox changedXbox)
        {
            XboxEntry = changedXbox;
        }
    }

    /// <summary>
    /// Represents a class containing needed functions for extending the functionalities of Abide.
    /// </summary>
    public class API
    {
        private IAddOnHost _host;
        private IAddOn _addOn;

        private DebugXbox _xbox;

        internal Halo_2_Map.Halo2Map _mapH2;
        internal Halo_2_Beta_Map.Halo2BetaMap _mapH2b;
        
        private IndexEntry _tag;

        /// <summary>
        /// Gets or sets the selected Xbox for the AddOn.
        /// It is highly recommended to set in in the AddOn Initialize method.
        /// </summary>
        public DebugXbox DebugXbox { get { return _xbox; } set { _xbox = value; ChangeXbox(_xbox); } }

        /// <summary>
        /// Gets the selected tag entry.
        /// </summary>
        public IndexEntry SelectedIndexEntry { get { return (IndexEntry)_host.SendCommand("GetCurrentIndexEntry", _addOn); } }

        /// <summary>
        /// Gets the selected plugIn.
        /// </summary>
        public Meta.HaloPlugin SelectedPlugin { get { return (Meta.HaloPlugin)_host.SendCommand("GetCurrentPlugin", _addOn); } }

        /// <summary>
        /// Gets the selected Halo 2 map.
        /// </summary>
        public Halo_2_Map.Halo2Map H2Map { get { return _mapH2; } }

        /// <summary>
        /// Gets the selected Halo 2 Beta map.
        /// </summary>
        public Halo_2_Beta_Map.Halo2BetaMap H2BMap { get { return _mapH2b; } }

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="Host">The calling host.</param>
        /// <param name="AddOn">The calling AddOn.</param>
        public API(IAddOnHost Host, IAddOn AddOn)
        {
            _host = Host;
            _addOn = AddOn;

            // Only the map field matching the add-on's declared version is filled; for any other
            // version both map properties stay null.
            switch(_addOn.HaloMapVersion)
            {
                case MapVersion.Halo_2:
                    {
                        _mapH2 = (Halo_2_Map.Halo2Map)Host.SendCommand("GetMap", _addOn);
                        break;
                    }
                case MapVersion.Halo_2b:
                    {
                        _mapH2b = (Halo_2_Beta_Map.Halo2BetaMap)Host.SendCommand("GetMap", _addOn);
                        break;
                    }
            }

            // The console is read directly into the field, so OnXboxChanged is not raised during
            // construction.
            _xbox = (DebugXbox)_host.SendCommand("GetDebugXbox", _addOn);
        }

        /// <summary>
        /// Receives the plugIn for a specific index entry.
        /// </summary>
        /// <param name="RequestedTag">The requested index entry.</param>
        /// <returns>Returns the plugIn for the entry.</returns>
        public Meta.HaloPlugin GetPlugin(IndexEntry RequestedTag)
        {
            // The class name is normalised the same way as in the string overload, replacing angle
            // brackets with underscores and removing spaces, so both overloads send the host the
            // same key for a given class.
            return (Meta.HaloPlugin)_host.SendCommand("GetPlugin", _addOn, 
                RequestedTag.Class.Replace("<", "_").Replace(">", "_").Replace(" ", string.Empty));
        }

        /// <summary>
        /// Receives the plugIn for a specific tag class.
        /// </summary>
        /// <param name="TagClass">The requested tag class.</param>
        /// <returns>Returns the plugIn for the tag class.</returns>
        public Meta.HaloPlugin GetPlugin(string TagClass)
        {
            return (Meta.HaloPlugin)_host.SendCommand("GetPlugin", _addOn,
                TagClass.Replace("<", "_").Replace(">", "_").Replace(" ", string.Empty));
        }

        /// <summary>
        /// Alerts the AddOn that the tag has changed.
        /// This is used internally. Never has to be used by the AddOn itself.
        /// </summary>
        /// <param name="SelectedTag">The new index entry.</param>
        public void ChangeTag(IndexEntry SelectedTag)
        {
            // The tag is cached before the add-on is notified, so a handler already sees the new
            // value.
            _tag = SelectedTag;
            // Without an add-on the selection is still stored, but no notification is sent.
            if (_addOn != null)
                _addOn.OnTagChanged(new TagChangedEventArgs(SelectedTag));
        }

        /// <summary>
        /// Alerts the AddOn that the Xbox has changed.
        /// This is used internally. Never has to be used by the AddOn itself.
        /// </summary>
        /// <param name="NewXbox"></param>
        public void ChangeXbox(DebugXbox NewXbox)
        {
            // ChangeXbox assigns the field again because it is also called directly, not only from
            // the DebugXbox setter.
            _xbox = NewXbox;
            if (_addOn != null)
                _addOn.OnXboxChanged(new XboxChangedEventArgs(NewXbox));
        }
    }
}
