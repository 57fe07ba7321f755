using System;
using Spruce.DataLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer;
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
           switch (type)
           {
               case DeviceType.BelnoDorRS300:
                   return new BelnodorRS300DeviceProtocolParser(_settings);

               case DeviceType.BelnoDorRS800:
                   return new BelnodorRS800DeviceProtocolParser(_settings);

               case DeviceType.SunNuclear1027:
                   return new SunNuclear1027DeviceProtocolParser(_settings);

               case DeviceType.BelnoDorRS2A:
               case DeviceType.BelnoDorRS2P:
               case DeviceType.BelnoDorRS2S:
               case DeviceType.Unknown:
                   return new BelnodorRS2ProtocolFactory();

               default:
                   throw new NotSupportedException();
           }
        }
    }
}
