/*
 * Exposes the database path as a string through a get-only property.
 */
using Microsoft.EntityFrameworkCore;

namespace DorraNor.Services
{
    public interface IDatabasePath
    {
        public string Path { get; }
    }
}
