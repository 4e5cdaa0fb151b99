/*
 * Sets up the static AutoMapper configuration. If asserting the current configuration throws
 * InvalidOperationException, it builds a new one: every class in the DorraNor assembly that
 * implements IObjectMapper is created and adds its maps to the shared config, and the maps are
 * then compiled.
 */
using AutoMapper;
using DorraNor.Infrastructure.Automapper.Mappings;
using IObjectMapper = DorraNor.Infrastructure.Automapper.Mappings.IObjectMapper;
using System;
using System.Linq;
using System.Reflection;

namespace DorraNor.Infrastructure.Automapper
{
    public static class AutomapperSetup
    {
        public static void Initialize()
        {
            // A configuration that already passes validation is left alone, so repeated calls to
            // Initialize do nothing.
            try
            {
                Mapper.Configuration.AssertConfigurationIsValid();
            }
            catch (InvalidOperationException ex)
            {

                var assemblies = new Assembly[]
                {
                    Assembly.Load("DorraNor")
                };

                Mapper.Initialize(cfg =>
                {
                    // Linq's generic extension methods carry constraints on this runtime that
                    // AutoMapper 8 cannot bind to the mapped types, so they are not searched.
                    ((System.Collections.Generic.List<MethodInfo>)((AutoMapper.Configuration.IProfileConfiguration)cfg).SourceExtensionMethods).Clear();
                    // Activator.CreateInstance needs a public parameterless constructor on each
                    // mapper type; IsClass keeps the interface itself out.
                    foreach (var assembly in assemblies)

                        foreach (var mappingType in assembly.GetTypes()
                            .Where(item => typeof(IObjectMapper).IsAssignableFrom(item))
                            .Where(item => item.IsClass)
                            .ToArray())
                        {
                            ((IObjectMapper)Activator.CreateInstance(mappingType)).Map(cfg);
                        }
                });

                // Compiling here moves the expression-compilation cost to startup rather than the
                // first Map call.
                Mapper.Configuration.CompileMappings();

            }


        }
    }
}
