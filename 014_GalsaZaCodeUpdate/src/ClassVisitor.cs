/*
 * Walks a C# syntax tree and records each class declaration in a dictionary keyed by its
 * identifier text, returning the tree unchanged.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Generic;

namespace GalsaZa.CodeUpdate
{
    class ClassVisitor : CSharpSyntaxRewriter
    {
        public ClassVisitor(bool visitIntoStructuredTrivia = false) : base(visitIntoStructuredTrivia)
        {
            ClassList = new Dictionary<string, ClassDeclarationSyntax>();
        }
        public Dictionary<string, ClassDeclarationSyntax> ClassList { get; set; }

        public override SyntaxNode VisitClassDeclaration(ClassDeclarationSyntax node)
        {
            // Children are visited first, so nested classes get recorded before their enclosing
            // class.
            node = (ClassDeclarationSyntax)base.VisitClassDeclaration(node);
            if (!ClassList.ContainsKey(node.Identifier.ValueText))
                ClassList.Add(node.Identifier.ValueText, node);
            else
            {
                // Same-named classes, such as partial parts, overwrite earlier entries, so the
                // last one visited wins.
                ClassList[node.Identifier.ValueText] = node;
            }
            return node;
        }
    }
}
