/*
 * Maps a DeviceType to a new parser for that device's report format, passing the shared settings
 * to the RS300, RS800 and Sun Nuclear 1027 parsers. The three ALPHA models and RS2 all get the
 * same RS2 parser type, and any other type throws NotSupportedException.
 */
using System;
using Spruce.DataLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.Parser.BelnodorRS2;

namespace Spruce.Parser
{
    public class ParserFactory : IDeviceProtocolParserFactory
    {
        ICommonAppSettings _settings;
        
        public ParserFactory(ICommonAppSettings settings)
        {
            _settings = settings;
        }

        public IDeviceProtocolParser CreateParser(DeviceType type)
        {
           // Each call builds a fresh parser, so no parser instance is shared between reports.
           switch (type)
           {
               case DeviceType.RS300:
                   return new BelnodorRS300DeviceProtocolParser(_settings);

               case DeviceType.RS800:
                   return new BelnodorRS800DeviceProtocolParser(_settings);

               case DeviceType.SN1027:
                   return new SunNuclear1027DeviceProtocolParser(_settings);

               case DeviceType.ALPHA310:
               case DeviceType.ALPHA516:
               case DeviceType.ALPHA830:
               case DeviceType.RS2:
                   return new BelnodorRS2ProtocolFactory();

               default:
                   throw new NotSupportedException();
           }
        }
    }
}
