/*
 * Stand-in for Vectrosity, the line-drawing library (see the README): the game imports only its
 * namespace.
 */
namespace Vectrosity
{
}
