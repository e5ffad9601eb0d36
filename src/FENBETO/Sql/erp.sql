-- ERP database "ems2espe": the tables of its pub schema that the FENBETO classes write and read
-- through dba.DbAcessoProgress (the code names them pub.[ld-...]).

CREATE TABLE [ld-metas-canais] ([cod-canal] int NOT NULL, [descricao] varchar(60), [responsavel] varchar(20),
  [situacao] char(1));
CREATE TABLE [ld-metas-regioes] ([cod-canal] int NOT NULL, [cod-regiao] int NOT NULL, [descricao] varchar(60),
  [responsavel] varchar(20), [cod-gr-cli] int, [situacao] char(1), [email-gerente] varchar(80));
CREATE TABLE [ld-metas-areas] ([cod-area] int NOT NULL, [cod-regiao] int NOT NULL, [cod-canal] int NOT NULL,
  [descricao] varchar(60), [responsavel] varchar(20), [situacao] char(1));
CREATE TABLE [ld-metas-sub-canais] ([cod-sub-canal] int NOT NULL, [cod-area] int NOT NULL, [cod-regiao] int NOT NULL,
  [cod-canal] int NOT NULL, [descricao] varchar(60), [responsavel] varchar(20), [situacao] char(1));
CREATE TABLE [ld-metas-setores] ([cod-setor] int NOT NULL, [cod-sub-canal] int NOT NULL, [cod-area] int NOT NULL,
  [cod-regiao] int NOT NULL, [cod-canal] int NOT NULL, [descricao] varchar(60), [responsavel] varchar(20), [situacao] char(1));
CREATE TABLE [ld-metas-repres-setor] ([cod-canal] int NOT NULL, [cod-regiao] int NOT NULL, [cod-area] int NOT NULL,
  [cod-sub-canal] int NOT NULL, [cod-setor] int NOT NULL, [cod-rep] int NOT NULL);
CREATE TABLE [ld-metas-metas] ([cod-canal] int NOT NULL, [cod-regiao] int NOT NULL, [cod-area] int NOT NULL,
  [cod-sub-canal] int NOT NULL, [cod-setor] int NOT NULL, [cod-cliente] int NOT NULL, [periodo] date NOT NULL,
  [it-codigo] varchar(16) NOT NULL, [volume] decimal(18,4), [volume-add] decimal(18,4), [preco] decimal(18,4));
CREATE TABLE [ld-item-nao-trava-meta] ([it-codigo] varchar(16) NOT NULL, [dt-validade] date NOT NULL);
