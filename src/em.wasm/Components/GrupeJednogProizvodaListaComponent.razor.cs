/*
 * Shows one product's groups in a dense, striped MudBlazor simple table with a name column and an
 * edit-icon column, building the render tree by hand. BuildRenderTree opens the table and hands it
 * RenderTable as child content. RenderTable writes the header, then one row per entry through
 * RenderRow, or a single message when the list is empty.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Components
{
    public class GrupeJednogProizvodaListaComponent : ComponentBase
    {
        /// <summary>
        /// Defaults to an empty list, so the Count check in RenderTable has a list to read when the
        /// parent passes nothing.
        /// </summary>
        [Parameter] public List<ProizvodGrupaResponse> ListaGrupaJednogProizvoda { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddAttribute(1, "Dense", true);
            builder.AddAttribute(2, "Hover", true);
            builder.AddAttribute(3, "Bordered", false);
            builder.AddAttribute(4, "Striped", true);
            builder.AddAttribute(5, "Elevation", 0);
            // The body is passed as a delegate, so RenderTable runs when MudSimpleTable renders
            // its content, not at this point.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderTable);
            builder.CloseComponent();
        }

        private void RenderTable(RenderTreeBuilder table)
        {
            table.AddMarkupContent(7, "<thead><tr><th>Grupa</th>\r\n\t\t\t<th>A</th></tr></thead>\r\n\t");
            table.OpenElement(8, "tbody");
            if (ListaGrupaJednogProizvoda.Count != 0)
            {
                foreach (var stavka in ListaGrupaJednogProizvoda)
                {
                    RenderRow(table, stavka);
                }
            }
            else
            {
                // With no entries the message is written inside tbody, so the header row still
                // shows above it.
                table.AddMarkupContent(20, "<h5>NEMA ZAPISA O GRUPAMA</h5>");
            }
            table.CloseElement();
        }

        private static void RenderRow(RenderTreeBuilder table, ProizvodGrupaResponse stavka)
        {
            // Sequence numbers 9 to 19 repeat for every row. Blazor allows this in loops because
            // the numbers mark the source position, not the row.
            table.OpenElement(9, "tr");

            table.OpenElement(10, "td");
            table.AddContent(11, stavka.Grupa.Naziv);
            table.CloseElement();

            table.AddMarkupContent(12, "\r\n\t\t\t\t\t");

            table.OpenElement(13, "td");
            table.OpenComponent<MudIcon>(14);
            table.AddAttribute(15, "Style", "cursor: pointer;");
            table.AddAttribute(16, "Size", Size.Small);
            table.AddAttribute(17, "Color", Color.Primary);
            table.AddAttribute(18, "Icon", Icons.Material.Filled.Edit);
            table.AddAttribute(19, "Title", "Izmjena");
            table.CloseComponent();
            table.CloseElement();

            table.CloseElement();
        }
    }
}
