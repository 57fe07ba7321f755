using AutoMapper;
using GarvoNix.Core;
using Spruce.Parser.BelnodorRS2.Mapping;

namespace GarvoNix.Tests.Support
{
    /// <summary>
    /// Configures AutoMapper's static Mapper once for the whole test run, as the program does at its
    /// start (the static Mapper can be initialized only once per process). Tests that map call
    /// <see cref="EnsureInitialized"/>. The program also adds MyProfileAutoMapperProfile, which
    /// names a WPF image type and so cannot load under Mono.
    /// </summary>
    public static class MapperSetup
    {
        static MapperSetup()
        {
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<ParserProfile>();
                cfg.AddProfile<CoreAutoMapperProfile>();
            });
        }

        public static void EnsureInitialized()
        {
        }
    }
}
