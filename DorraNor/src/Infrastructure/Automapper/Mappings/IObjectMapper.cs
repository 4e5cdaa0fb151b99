/*
 * Lets a type register its AutoMapper mappings on a supplied IProfileExpression.
 */
using AutoMapper;

namespace DorraNor.Infrastructure.Automapper.Mappings
{
    public interface IObjectMapper
    {
        void Map(IProfileExpression cfg);
    }
}
