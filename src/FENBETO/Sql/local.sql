-- Local database (Banco): the tables the FENBETO classes read and write through dba.DbAcesso.
-- Column order matters where the code selects * beside a placeholder row (UNION) or inserts
-- without a column list (metas_metas_add, ldp_ld_item_nao_trava_meta).

CREATE TABLE metas_usuarios (CodUsuario varchar(20) NOT NULL, Nome varchar(60), Situacao char(1), Gerente char(1));
CREATE TABLE metas_canais (CodCanal int NOT NULL, Descricao varchar(60), Responsavel varchar(20), Situacao char(1));
CREATE TABLE metas_regioes (CodCanal int NOT NULL, CodRegiao int NOT NULL, Descricao varchar(60), Responsavel varchar(20),
  CodGrCli int, Situacao char(1), EmailGerente varchar(80));
CREATE TABLE metas_areas (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, Descricao varchar(60),
  Responsavel varchar(20), Situacao char(1));
CREATE TABLE metas_sub_canais (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  Descricao varchar(60), Responsavel varchar(20), Situacao char(1));
CREATE TABLE metas_setores (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  CodSetor int NOT NULL, Descricao varchar(60), Responsavel varchar(20), Situacao char(1));
CREATE TABLE metas_repres_setor (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  CodSetor int NOT NULL, CodRep int NOT NULL);
CREATE TABLE metas_clientes (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  CodSetor int NOT NULL, CodCliente int NOT NULL);
CREATE TABLE metas_periodos (Periodo datetime NOT NULL, Inicio datetime, Fim datetime, Efetivo datetime);
CREATE TABLE metas_metas (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  CodSetor int NOT NULL, CodCliente int NOT NULL, Periodo datetime NOT NULL, Item varchar(16) NOT NULL,
  Volume decimal(18,4), Preco decimal(18,4));
CREATE TABLE metas_metas_add (CodCanal int NOT NULL, CodRegiao int NOT NULL, CodArea int NOT NULL, CodSubCanal int NOT NULL,
  CodSetor int NOT NULL, Periodo datetime NOT NULL, Item varchar(16) NOT NULL, VolumeADD decimal(18,4));
CREATE TABLE metas_metas_add_hist (CodCanal int, CodRegiao int, CodArea int, CodSubCanal int, CodSetor int,
  Periodo datetime, Item varchar(16), Usuario varchar(20), DtReg datetime, Descricao varchar(200),
  VolumeAntigo decimal(18,4), VolumeNovo decimal(18,4));
CREATE TABLE metas_metas_historico (CodCanal int, CodRegiao int, CodArea int, CodSubCanal int, CodSetor int,
  Periodo datetime, Item varchar(16), VolumeAnterior decimal(18,4), VolumeAtual decimal(18,4), DataAlteracao datetime,
  Usuario varchar(20), PrecoAnterior decimal(18,4), PrecoAtual decimal(18,4));
CREATE TABLE metas_estatisticas (Periodo datetime NOT NULL, Item varchar(16) NOT NULL, CodCanal int, CodRegiao int, CodArea int,
  CodSubCanal int, CodSetor int, CodCliente int, volFat decimal(18,4), valFat decimal(18,4));
CREATE TABLE fenbeto_bloq_meta_itemfam (itCodFam varchar(16) NOT NULL, tpItem char(1) NOT NULL);
CREATE TABLE fenbeto_bloq_meta_itemfam_hist (itCodFam varchar(16), tpItem char(1), dtAcao datetime, flAcao char(1),
  cdUsuario varchar(20));

-- Local copies of ERP tables (read only, but for ldp_ld_item_nao_trava_meta).
CREATE TABLE ldp_emitente (codEmitente int NOT NULL, cgc varchar(20), nomeAbrev varchar(20), nomeEmit varchar(80));
CREATE TABLE ldp_ext_emitente (CodEmitente int NOT NULL, CodCanal int, CodRegiao int, CodArea int, CodSubCanal int,
  CodSetor int);
CREATE TABLE ldp_item (itCodigo varchar(16) NOT NULL, descItem varchar(60), codObsoleto int, geCodigo int, fmCodigo int,
  fmCodCom varchar(8));
CREATE TABLE ldp_familia (fmCodigo int NOT NULL, descricao varchar(60));
CREATE TABLE ldp_fam_comerc (fmCodCom varchar(8) NOT NULL, descricao varchar(60));
CREATE TABLE ldp_repres (codRep int NOT NULL, nome varchar(60));
CREATE TABLE ldp_ld_despesa_armazenagem (codEstabel varchar(5), dtIniValidade datetime, vlArmazenagem decimal(18,4));
CREATE TABLE ldp_ld_grupo_valor (CodGrLinha int NOT NULL, Descricao varchar(60));
CREATE TABLE ldp_ld_categoria_linha (CodCatLinha int NOT NULL, Descricao varchar(60), CodGrLinha int);
CREATE TABLE ldp_ld_linha (CodLinha int NOT NULL, Descricao varchar(60), CodGrLinha int, CodCatLinha int);
CREATE TABLE ldp_ld_ext_item (ItCodigo varchar(16) NOT NULL, CodGrLinha int, CodCatLinha int, CodLinha int);
CREATE TABLE ldp_ld_item_nao_trava_meta (dtValidade datetime NOT NULL, itCodigo varchar(16) NOT NULL);
